/*
 * Groups events that share one version number together with the description found in versions.txt.
 * New groups start selected, and AddRef stores the event object itself.
 */
using System;
using System.Collections.Generic;

namespace LibFeedback
{
    public class Version
    {
        public long version;
        public string description;
        public bool IsSelected;
        public List<Event> events = new List<Event>();
        public Version(long ver, string d)
        {
            version = ver;
            description = d;
            IsSelected = true;
        }
        public void AddRef(ref Event ev)
        {
            events.Add(ev);
        }
    }
}
