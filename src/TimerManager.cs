/*
 * Tracks timed cooldowns: a Cooldown holds an id, a type and an expiry time and can be serialised,
 * ActiveCooldown pairs one with a completion callback, and TimerManager polls its active list each
 * frame. While a user and a fighter exist, every active cooldown at or past expiry is recorded
 * once in a completed list, has its callback invoked and is raised through HudEvent. Completed
 * entries stay in the active list, so they fire again on every frame until removed.
 */
using System;
using System.Collections.Generic;
using LanbeTia.Unity;
using LanbeTia.Unity.Json;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    public class ActiveCooldown : IGameData
    {
        System.Action<Cooldown> m_Callback;

        public ActiveCooldown(Cooldown cd, System.Action<Cooldown> callback)
        {
            m_Callback = callback;
            Cooldown = cd;
        }

        public string Id { get { return Cooldown.Id; } }
        public Cooldown Cooldown { get; private set; }

        /// <summary>
        /// Counts the exact expiry instant as complete, whereas Cooldown.IsComplete requires time
        /// strictly after it.
        /// </summary>
        public bool CheckComplete()
        {
            return Game.Time >= Cooldown.Expire;
        }

        public void InvokeAction()
        {
            m_Callback.AttemptInvoke(Cooldown);
        }
    }

    public class Cooldown : ISerialisable, IDeserialisable, IGameData
    {
        public Cooldown()
        {
            // For Deserialisation use
        }

        public Cooldown(string id, double duration, CooldownType type)
        {
            Id = id;
            Type = type;
            Reset(duration);
        }

        public Cooldown(string id, DateTime end, CooldownType type)
        {
            Id = id;
            Type = type;
            Expire = end;
        }

        public string Id { get; private set; }
        public DateTime Expire { get; private set; }
        public CooldownType Type { get; private set; }

        public void Reset(double duration)
        {
            // Duration is in hours: 1.5 sets the expiry 90 minutes after the current game time.
            Expire = Game.Time + TimeSpan.FromHours(duration);
        }

        public bool IsComplete()
        {
            return Game.Time > Expire;
        }

        public JsonObject Serialise()
        {
            // The type is stored by its enum name, which Deserialise parses back with ParseEnum.
            var d = new Dictionary<string, JsonObject>
            {
                { "id", Id.ToJson() },
                { "expire", Expire.ToJson() },
                { "type", Type.ToString().ToJson() }
            };
            return d.ToJson();
        }

        public void Deserialise(JsonObject json)
        {
            json.Try("id", obj => Id = obj.String);
            json.Try("expire", obj => Expire = obj.ToDateTime());
            json.Try("type", obj => Type = obj.String.ParseEnum<CooldownType>());
        }
    }

    public class TimerManager : MonoSingleton<TimerManager>
    {
        List<ActiveCooldown> m_Active;
        List<Cooldown> m_Complete;

        /// <summary>
        /// Starting with an empty delegate lets Update raise the event when nothing has subscribed.
        /// </summary>
        public event Action<Cooldown> HudEvent = delegate { };

        void Awake()
        {
            // Creates both lists before the first Update reads them.
            RemoveAll();
        }

        void Update()
        {
            if (GameState.User == null || GameState.Fighter == null)
            {
                return;
            }
            
            for (int index = 0; index < m_Active.Count; index++)
            {
                var cd = m_Active[index];
                if (m_Active[index].CheckComplete())
                {
                    // The Contains check keeps each cooldown in the completed list only once, even
                    // though it is seen complete on each later frame.
                    if (!m_Complete.Contains(m_Active[index].Cooldown))
                    {
                        m_Complete.Add(m_Active[index].Cooldown);
                    }
                    cd.InvokeAction();
                    HudEvent(cd.Cooldown);
                }
            }
        }

        public ActiveCooldown FindById(string id)
        {
            return m_Active.FindById(id);
        }

        public void AddNew(Cooldown cooldown, Action<Cooldown> callback)
        {
            if (cooldown == null)
            {
                return;
            }

            // A cooldown whose id is already active replaces the earlier entry and its callback.
            if (FindById(cooldown.Id) != null)
            {
                Debug.Log("Overwriting " + cooldown.Id + " double found\n");
                Remove(cooldown.Id);
            }

            m_Active.Add(new ActiveCooldown(cooldown, callback));
        }

        public void Remove(string id)
        {
            var cd = FindById(id);
            if (cd != null)
            {
                m_Active.Remove(cd);
            }
        }

        public void RemoveAll()
        {
            // Replacing the lists drops all active and completed cooldowns without invoking any
            // callback.
            m_Active = new List<ActiveCooldown>();
            m_Complete = new List<Cooldown>();
        }
    }
}
