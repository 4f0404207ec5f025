/*
 * GameSettings subclass exposing one combo duration value, registered under a key equal to its
 * field name.
 */
using LanneVik;
using System;

namespace WantedServerObject
{
    [Serializable]
    public class ComboWidgetSettings : GameSettings
    {
        public float comboDurationTime;

        protected override void AddMappings()
        {
            base.AddMappings();
            AddMapping("comboDurationTime", () => comboDurationTime);
        }
    }
}
