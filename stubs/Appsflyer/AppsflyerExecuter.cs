// Stand-in for the attribution SDK: each event is logged instead of being sent.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace JellyTools.Appsflyer
{
    public class AppsflyerExecuter : MonoSingleton<AppsflyerExecuter>
    {
        public void SendEvent(string eventName, Dictionary<string, string> eventValues)
        {
            Debug.Log($"[attribution] {eventName}: {string.Join(", ", eventValues.Select(p => $"{p.Key}={p.Value}"))}");
        }

        protected override void InternalInit()
        {
        }

        protected override void InternalOnDestroy()
        {
        }
    }
}
