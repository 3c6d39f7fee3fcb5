// Stand-in for the Unity engine, written from the game's calls.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// Plays no animation: it keeps the last state played, the last trigger set and the bools, so
    /// that they can be shown.
    /// </summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();

        public float speed { get; set; } = 1f;

        /// <summary>The last state given to Play, or null.</summary>
        public string state { get; private set; }

        /// <summary>The last trigger given to SetTrigger, or null.</summary>
        public string lastTrigger { get; private set; }

        public void Play(string stateName)
        {
            state = stateName;
        }

        public void SetTrigger(string name)
        {
            lastTrigger = name;
        }

        public void SetBool(string name, bool value)
        {
            m_Bools[name] = value;
        }

        /// <summary>For the player's look, e.g. "state On, trigger Open, Wait=true"; "" when nothing was set.</summary>
        public string Describe()
        {
            List<string> parts = new List<string>();
            if (state != null) parts.Add("state " + state);
            if (lastTrigger != null) parts.Add("trigger " + lastTrigger);
            foreach (KeyValuePair<string, bool> b in m_Bools) parts.Add(b.Key + "=" + (b.Value ? "true" : "false"));
            if (speed != 1f) parts.Add("speed " + speed.ToString("0.##", CultureInfo.InvariantCulture));
            return string.Join(", ", parts);
        }
    }
}
