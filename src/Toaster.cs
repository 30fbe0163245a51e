/*
 * Queues toast data and shows toasts one at a time on the canvas. AddSlice keeps at most one
 * pending slice per type. PopupToast, when nothing is showing, turns up to three pending slices
 * into hidden toast instances and clears the pending list. PopNextToast shows the head of the
 * queue as m_Toast; dismissing it plays its close clip, and its Closed event destroys it and shows
 * the next. m_IsToasting stays set until the queue empties, which blocks a new batch in the
 * meantime.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf {
    public class Toaster : CanvasSingleton<Toaster> {
        [SerializeField]
        private GameObject m_InfoToast;
        [SerializeField]
        private GameObject m_SaveToast;

        private List<Toast> m_Toasts;
        private Toast m_Toast;
        private Dictionary<ToastType, GameObject> m_PrefabMap;
        private List<ToastData> m_PendingData;
        private bool m_IsToasting;

        protected override int Order {
            get {
                return 5;
            }
        }

        private void Awake() {
            m_PrefabMap = BuildPrefabTypeMap();
            m_PendingData = new List<ToastData>();
            m_Toasts = new List<Toast>();
        }

        // Interface

        public void AddSlice(ToastData slice, bool andPop=false) {
            // A newer slice of the same type replaces the pending one, so two save slices added
            // before a pop leave only the latest.
            m_PendingData.RemoveAll(d => d.Type == slice.Type);
            m_PendingData.Add(slice);

            if(andPop) {
                SceneController.Instance.Hud.PopupToast();
            }
        }

        public void PopupToast() {
            // once we pop the toast we can start receiving slices again
            if(!m_IsToasting && m_Toast == null) {
                if(m_PendingData.Count > 0) {
                    // At most three slices per batch: with five pending, the first three become
                    // toasts and the other two are dropped when the list is reset.
                    int sliceCount = m_PendingData.Count.Min(3);

                    m_IsToasting = true;

                    for(int i = 0; i < sliceCount; i++) {
                        SpawnToast(m_PendingData[i]);
                    }

                    m_PendingData = new List<ToastData>();
                }
            }
            // show any pending toasts
            else if(m_Toasts.Count > 0) {
                // While toasting, this shows a queued toast only when none is current.
                PopNextToast();
            }
        }

        public void BurnToast() {
            // Stops the current toast's coroutines and destroys it at once, with no dismiss clip;
            // queued toasts stay queued.
            if(m_Toast != null) {
                m_Toast.StopAllCoroutines();
                Destroy(m_Toast.gameObject);
                m_Toast = null;
                m_IsToasting = false;
            }
        }

        public void DismissToast() {
            if(m_Toast != null) {
                // Hooked before Close, so the end of the dismiss clip destroys this toast and
                // shows the next one.
                m_Toast.Closed += OnToastClosed;
                m_Toast.Close();
            }
            else {
                PopNextToast();
            }
        }

        private Toast SpawnToast(ToastData data) {
            // The dictionary indexer throws KeyNotFoundException for a type with no prefab in the
            // map.
            GameObject prefab = m_PrefabMap[data.Type];
            Toast toast = Utilities.Clone<Toast>(prefab, m_Transform);

            toast.Initialise(data);
            // Spawned hidden; PopNextToast activates it when its turn comes.
            toast.SetActive(false);
            m_Toasts.Add(toast);

            // only show one toast at a time
            PopNextToast();

            return toast;
        }

        private void OnToastClosed() {
            if(m_Toast != null && m_Toast.gameObject != null) {
                Destroy(m_Toast.gameObject);
                m_Toast = null;
            }

            PopNextToast();
        }

        private void PopNextToast() {
            // Clearing the flag once the queue is empty lets the next PopupToast start a new
            // batch.
            if(m_Toasts.Count == 0) {
                m_IsToasting = false;
            }

            if(m_Toast == null && m_Toasts.Count > 0) {
                m_Toast = m_Toasts[0];
                m_Toast.SetActive(true);

                m_Toast.Pop();
                m_Toasts.RemoveAt(0);
            }
        }

        /// <summary>
        /// GameStateSave uses the save toast prefab, and the other five listed types share the info
        /// toast; Add throws if a type is listed twice.
        /// </summary>
        private Dictionary<ToastType, GameObject> BuildPrefabTypeMap() {
            var map = new Dictionary<ToastType, GameObject>();

            map.Add(ToastType.Reward, m_InfoToast);
            map.Add(ToastType.Friend, m_InfoToast);
            map.Add(ToastType.Screenshot, m_InfoToast);
            map.Add(ToastType.Discipline, m_InfoToast);
            map.Add(ToastType.Equipment, m_InfoToast);
            map.Add(ToastType.GameStateSave, m_SaveToast);

            return map;
        }
    }
}
