/*
 * Creates the minigame for the current session and loads the fighters and props it uses into the
 * scene. Initialise must run first: it stores the session and its discipline, and
 * GetRootForSession uses them to find the scene root that every later step searches. LoadMinigame
 * chains asynchronous loads: first the player's equipment, then one partner for each
 * MinigameObject whose name matches a child of that root, and each partner path ends by invoking
 * the caller's callback. SpawnGame clones the prefab registered for the session type and keeps a
 * single live Minigame until DestroyMinigame removes it. Props created while loading are kept in a
 * list that ClearObjects destroys.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LanbeTia.Unity.Mmaf
{
    public class MinigameManager : CanvasSingleton<MinigameManager>
    {
        #region Constants

        const string Root = "Prefabs/Minigames/";

        #endregion Constants

        #region Exposed Members

        /// <summary>
        /// The five prefabs are assigned in the inspector, and Awake maps each one to its
        /// MinigameType.
        /// </summary>
        [SerializeField]
        GameObject m_TapToFill;

        [SerializeField]
        GameObject m_DotToDot;

        [SerializeField]
        GameObject m_SwingBar;

        [SerializeField]
        GameObject m_GolfBar;

        [SerializeField]
        GameObject m_MatchColours;

        #endregion Exposed Members

        /// <summary>
        /// SpawnGame indexes this map with m_Session.Type, so a session type that has no entry here
        /// makes the lookup throw KeyNotFoundException.
        /// </summary>
        Dictionary<MinigameType, GameObject> m_Prefabs;

        /// <summary>
        /// Holds the single live minigame; while it is non-null, SpawnGame refuses to create
        /// another until DestroyMinigame clears it.
        /// </summary>
        Minigame m_Minigame;

        MinigameSession m_Session;

        Discipline m_Discipline;

        /// <summary>
        /// Props cloned by LoadAsset are kept here so that ClearObjects can destroy them.
        /// </summary>
        List<GameObject> m_SpawnedObjects;

        protected override int Order => -1;

        /// <summary>
        /// Initialise finds this at Player/Man under the session root, and LoadPlayer finds it
        /// again there. The loading steps then hand it animators and the average avatar.
        /// </summary>
        public MinigameFighterController PlayerController { get; private set; }

        /// <summary>
        /// Only LoadOpponent assigns this, so it is set only after a session root with an Opponent
        /// or Allstrike child has been loaded.
        /// </summary>
        public FighterController PartnerController { get; private set; }

        private void Awake()
        {
            m_SpawnedObjects = new List<GameObject>();
            // The map is built in Awake because Unity fills serialized fields before Awake runs.
            m_Prefabs = new Dictionary<MinigameType, GameObject>()
            {
                { MinigameType.TapToFill, m_TapToFill },
                { MinigameType.DotToDot, m_DotToDot },
                { MinigameType.SwingBar, m_SwingBar },
                { MinigameType.GolfBar, m_GolfBar },
                { MinigameType.MatchColours, m_MatchColours }
            };
        }

        /// <summary>
        /// This must run before SpawnGame and LoadMinigame, because both read m_Session and
        /// m_Discipline. A null session throws on the first line, before anything is stored.
        /// </summary>
        public void Initialise(MinigameSession session)
        {
            m_Discipline = session.Discipline.Type;
            m_Session = session;
            PlayerController = GetRootForSession().FindComponent<MinigameFighterController>("Player/Man");
        }

        public Minigame SpawnGame()
        {
            // A second request returns null instead of an instance, and keeps doing so until
            // DestroyMinigame resets m_Minigame.
            if (m_Minigame != null)
            {
                Debug.LogError("Spawning multiple minigames!\n");
                return null;
            }

            var clone = m_Prefabs[m_Session.Type].Clone();

            // The Minigame component can sit on a child of the clone, and only that component's
            // object is reparented under this canvas. Passing false keeps its local layout
            // relative to the new parent.
            m_Minigame = clone.GetComponentInChildren<Minigame>();
            m_Minigame.transform.SetParent(m_Transform, false);

            return m_Minigame;
        }

        public void DestroyMinigame(bool clearObj)
        {
            if (m_Minigame != null)
            {
                // Coroutines are stopped explicitly because Destroy only takes effect at the end
                // of the frame.
                m_Minigame.StopAllCoroutines();
                Destroy(m_Minigame.gameObject);
                m_Minigame = null;

                // Objects are cleared only when a minigame was live; if none was, the call does
                // nothing even when clearObj is true.
                if (clearObj)
                {
                    ClearObjects();
                }
            }
        }

        public void ClearObjects()
        {
            // The fighters are found in the scene root rather than cloned here, so they are hidden
            // instead of destroyed.
            if (PlayerController != null)
            {
                PlayerController.SetActive(false);
            }

            if (PartnerController != null)
            {
                PartnerController.SetActive(false);
            }

            for (int i = 0; i < m_SpawnedObjects.Count; ++i)
            {
                Destroy(m_SpawnedObjects[i]);
            }

            // Assigning a new list drops the references to the objects that were just destroyed.
            m_SpawnedObjects = new List<GameObject>();
        }

        /// <summary>
        /// Stores the day on the user state, then chooses the session by parity. Day 7 gives 7 % 2
        /// == 1 and selects "mg44"; day 8 or day 0 selects "mg33". A negative odd day gives -1 and
        /// also selects "mg33".
        /// </summary>
        public MinigameSession SetupDailyMinigame(int day)
        {
            GameState.User.SetDailyMinigameDay(day);

            string type = day % 2 == 1 ? "mg44" : "mg33";

            var session = Data.Instance.Training.GetMinigame(type);
            // The leaderboard HUD receives the same session object that the method returns.
            DailyLeaderboardHud.Session = session;
            return session;
        }

        /// <summary>
        /// Loads the player first, then every MinigameObject whose name matches a child of the
        /// scene root. The callback is passed to each partner load, so it runs once per matching
        /// child, not once overall; with no matching child it runs once the player is loaded.
        /// </summary>
        public void LoadMinigame(MonoBehaviour host, System.Action callback)
        {
            LoadPlayer(() =>
            {
                var root = GetRootForSession();
                bool partner = false;

                // The partner loads start inside the player's callback, so they begin only after
                // the player's equipment is set. The loop starts each matching child in turn and
                // does not wait for the earlier ones to call back.
                var types = Utilities.GetValues<MinigameObject>();
                for (int i = 0; i < types.Count; ++i)
                {
                    var partnerRoot = root.Find(types[i].ToString());
                    if (partnerRoot != null)
                    {
                        partner = true;
                        LoadPartner(host, partnerRoot, types[i], callback);
                    }
                }

                // When no child matches, the callback is still invoked once so the caller is
                // notified.
                if (!partner)
                {
                    callback.AttemptInvoke();
                }
            });
        }

        Transform GetRootForSession()
        {
            var env = SceneController.Instance.Environment;
            return env.GetMinigameRootForCurrentSession(m_Session, m_Discipline);
        }

        /// <summary>
        /// SetSession is called as soon as SetEquipment returns, which may be before SetEquipment
        /// invokes the callback.
        /// </summary>
        void LoadPlayer(System.Action callback)
        {
            var env = SceneController.Instance.Environment;
            var root = env.GetMinigameRootForCurrentSession(m_Session, m_Discipline);

            PlayerController = root.FindComponent<MinigameFighterController>("Player/Man");
            PlayerController.SetEquipment(GameState.Fighter.Customisation, callback);
            PlayerController.SetSession(m_Session);
        }

        /// <summary>
        /// Punchbag and BAS load only a prop, and Opponent loads only a fighter. Allstrike loads
        /// the fighter, then the prop, then moves the prop into the fighter's right hand, and
        /// invokes the callback only at the end. Any other MinigameObject value leaves the callback
        /// uncalled.
        /// </summary>
        void LoadPartner(MonoBehaviour host, Transform root, MinigameObject type, System.Action callback)
        {
            switch (type)
            {
                case MinigameObject.Punchbag:
                case MinigameObject.BAS:
                    LoadAsset(host, root, type, callback);
                    break;

                case MinigameObject.Opponent:
                    LoadOpponent(host, root, type, callback);
                    break;

                case MinigameObject.Allstrike:
                    LoadOpponent(host, root, type, () =>
                    {
                        LoadAsset(host, root, type, () =>
                        {
                            AttachAsset(root, callback);
                        });
                    });
                    break;
            }
        }

        void LoadOpponent(MonoBehaviour host, Transform root, MinigameObject type, System.Action callback)
        {
            // The partner fighter is the Man child of the partner root, while the player lives at
            // Player/Man.
            PartnerController = root.FindComponent<FighterController>("Man");

            FighterInfo coach = null;

            // When there is no session, or the session names no coach, the current team's head
            // coach is used instead.
            if (m_Session == null || m_Session.Coach == null)
            {
                coach = GameState.Fighter.Team.CurrentTeam.HeadCoach;
            }
            else
            {
                coach = m_Session.Coach;
            }

            var profile = new FighterProfile(coach);

            // The skeleton must load first so that PlayerController.AverageAvatar is set before
            // the partner's equipment loads. Only after that does the player receive the partner's
            // Animator, with false.
            SpawnSkeleton(host, () =>
            {
                PartnerController.SetEquipment(profile.Customisation, () =>
                {
                    var animator = PartnerController.GetComponentInChildren<Animator>();
                    PlayerController.Initialise(animator, false);
                    PlayerController.SetSession(m_Session);
                    callback.AttemptInvoke();
                });
            });
        }

        void LoadAsset(MonoBehaviour host, Transform root, MinigameObject type, System.Action callback)
        {
            // A prop is loaded only when the root has no children yet, or for Allstrike, whose
            // root already holds its fighter. Otherwise the existing child is kept and the
            // callback runs immediately.
            if (root.childCount == 0 || type == MinigameObject.Allstrike)
            {
                string discipline = m_Discipline.ToString().ToLower();
                string session = m_Session.Type.ToString().ToLower();

                var bundle = "animations/minigames";
                // For example, discipline D with a SwingBar session gives
                // "animations/controllers/minigames/d-swingbar.controller".
                var asset = "animations/controllers/minigames/" + discipline + "-" + session + ".controller";

                Assets.LoadAsset<RuntimeAnimatorController>(host, bundle, asset, (controller) =>
                {
                    var objectName = type.ToString().ToLower();
                    var bundleName = "minigames/" + objectName;
                    // For Punchbag, this gives the bundle "minigames/punchbag" and the asset
                    // "minigames/punchbag/mg_punchbag.prefab".
                    var assetName = (bundleName + "/mg_" + objectName + ".prefab");

                    Assets.LoadAsset<GameObject>(host, bundleName, assetName, (model) =>
                    {
                        var clone = model.Clone();
                        clone.transform.SetParent(root);
                        // Zeroing the local position and rotation places the prop at the root's
                        // origin. Copying the layer makes the prop render on the same layer as the
                        // root.
                        clone.transform.localPosition = Vector3.zero;
                        clone.transform.localRotation = Quaternion.identity;
                        clone.SetLayerRecursively(root.gameObject.layer);

                        var animator = clone.GetComponent<Animator>();
                        if (animator != null)
                        {
                            animator.runtimeAnimatorController = controller;
                        }

                        // If the prefab has no Animator on its top object, Initialise receives
                        // null.
                        PlayerController.Initialise(animator, true);

                        var renderers = clone.GetComponentsInChildren<Renderer>().ToList();
                        // Reading material, rather than sharedMaterial, gives each renderer its
                        // own material instance before RefreshShader runs.
                        renderers.ForEach(r => r.material.RefreshShader());

                        m_SpawnedObjects.Add(clone.gameObject);

                        callback.AttemptInvoke();
                    }, true);
                }, true);
            }
            else
            {
                callback.AttemptInvoke();
            }
        }

        void AttachAsset(Transform root, System.Action callback)
        {
            var fighter = root.FindComponent<FighterController>("Man");
            // If no prop named "MG_Allstrike" is found, the reparenting is skipped but the
            // callback still runs.
            var asset = root.FindGameObject("MG_" + MinigameObject.Allstrike.ToString());

            var bone = fighter.GetAttachPoint(Locations.RightHand);

            if (asset != null)
            {
                asset.transform.SetParent(bone);
                asset.transform.localPosition = Vector3.zero;
                // The prop is turned 90 degrees about Z relative to the hand bone.
                asset.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 90f));
                asset.SetLayerRecursively(root.gameObject.layer);
            }

            callback.AttemptInvoke();
        }

        /// <summary>
        /// Loads the skeleton model only to copy its Animator's avatar into
        /// PlayerController.AverageAvatar, then destroys the clone.
        /// </summary>
        void SpawnSkeleton(MonoBehaviour host, System.Action callback)
        {
            var bundle = "equipment/models/bd1";
            var asset = "equipment/models/skeleton_bd1.fbx";

            Assets.LoadAsset<GameObject>(host, bundle, asset, (skeleton) =>
            {
                var skel = skeleton.Clone();

                var animator = skel.GetComponent<Animator>();
                if (animator == null)
                {
                    Debug.LogWarning("No animator on skeleton, adding one!", skel);
                    // A newly added Animator has no avatar assigned, so in this case AverageAvatar
                    // receives null.
                    animator = skel.AddComponent<Animator>();
                }

                PlayerController.AverageAvatar = animator.avatar;

                Destroy(skel.gameObject);

                callback.AttemptInvoke();
            }, true);
        }
    }
}
