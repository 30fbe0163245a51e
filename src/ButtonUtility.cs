/*
 * Fits a button's BoxCollider to its RectTransform: the collider's centre is the mean of the
 * rect's four local corners, and its size is the rect's width and height with a fixed depth.
 */
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    public static class ButtonUtility
    {
        const float ColliderOffset = -0.5f; // Z /2
        const float ColliderDepth = 1;

        public static void AlignColliderToButton(RectButton btn)
        {
            RectTransform rect = btn.GetComponent<RectTransform>();
            BoxCollider collider = btn.GetComponent<BoxCollider>();

            Vector3[] corners = new Vector3[4];
            rect.GetLocalCorners(corners);

            float x = 0;
            float y = 0;

            for (int i = 0; i < corners.Length; i++)
            {
                x += corners[i].x;
                y += corners[i].y;
            }

            // Averaging the corners gives the rect's centre in local space, which moves with the
            // pivot: a 100 by 40 rect with pivot (0,0) has corners (0,0), (0,40), (100,40) and
            // (100,0), so x is 50 and y is 20.
            x *= 1 / (float)corners.Length;
            y *= 1 / (float)corners.Length;

            float w = rect.rect.size.x;
            float h = rect.rect.size.y;

            // With depth 1 and centre Z of -0.5, the collider spans Z from -1 to 0 and ends at the
            // rect's plane.
            collider.center = new Vector3(x, y, ColliderOffset);
            collider.size = new Vector3(w, h, ColliderDepth);
        }
    }
}
