// Stand-in for the Unity engine's UI: a text and a button whose onClick calls its listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Button : Component
    {
        #region fields

        public readonly ButtonClickedEvent onClick = new ButtonClickedEvent();

        #endregion fields

        public class ButtonClickedEvent
        {
            #region fields

            private readonly List<Action> listeners = new List<Action>();

            #endregion fields

            #region methods

            public void AddListener(Action call)
            {
                this.listeners.Add(call);
            }

            public void Invoke()
            {
                this.listeners.ForEach(l => l());
            }

            #endregion methods
        }
    }
}
