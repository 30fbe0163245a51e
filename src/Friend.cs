/*
 * Holds one friend's platform id, name, encoded id, game user id and profile texture; the user id
 * and texture are filled in after construction.
 */
namespace LanbeTia.Unity.Mmaf
{
    using UnityEngine;

    public class Friend
    {
        public Friend(string id, string name, bool encodeUsername)
        {
            // With encodeUsername false the Base64 id comes from the platform id; otherwise it
            // comes from the name.
            if (!encodeUsername)
            {
                EncodedId = id.EncodeStringToBase64();
            }
            else
            {
                EncodedId = name.EncodeStringToBase64();
            }
            Name = name;
            Id = id;
        }

        /// <summary>
        /// This overload leaves EncodedId null.
        /// </summary>
        public Friend(string id, string name)
        {
            Name = name;
            Id = id;
        }

        public string EncodedId { get; private set; }

        public string Name { get; private set; }

        public string Id { get; private set; }

        public string UserId { get; private set; }

        public Texture2D Texture { get; private set; }

        public void SetUserId(string userId)
        {
            UserId = userId;
        }

        public void SetTexture(Texture2D tex)
        {
            Debug.Log("Texture is null? " + (tex != null));
            Texture = tex;
        }
    }
}
