/*
 * Holds an item and location pair and converts it to and from a Hashtable keyed by two fixed
 * names.
 */
using System.Collections;
using UnityEngine;
using System;
namespace Core.Notifications
{
    [Serializable]
    public class Notification
    {
        public string location = string.Empty;
        public string item = string.Empty;

        private const string LOCATION = "location";
        private const string ITEM = "item";

        public Notification(string item, string location)
        {
            this.item = item;
            this.location = location;
        }

        public Notification(Hashtable table)
        {
            // A missing key leaves the field null rather than empty, and a non-string value makes
            // the cast throw InvalidCastException.
            location = (string)table[LOCATION];
            item = (string)table[ITEM];
        }

        public Hashtable GetHashtable()
        {
            Hashtable ret = new Hashtable();
            ret.Add(LOCATION, location);
            ret.Add(ITEM, item);

            return ret;
        }
    }
}
