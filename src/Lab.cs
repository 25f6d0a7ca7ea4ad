/*
 * Groups the events of one laboratory and tallies them. Every counter walks the events list and
 * considers only events whose IsSelected is true. The error and warning counters read the Error
 * entries that Checker.check appended to each event's errors list.
 */
using System.Collections.Generic;

namespace LibFeedback
{
    public class Lab
    {
        //Variables
        public AllFeedbacks.lab laboratory;
        public List<Event> events = new List<Event>();

        //GUI VARS
        public bool IsSelected;

        //Constructor
        public Lab(AllFeedbacks.lab lab)
        {
            laboratory = lab;
            // A new lab starts selected. This flag is separate from each event's own IsSelected,
            // which is the only flag the counters read.
            IsSelected = true;
        }
        //Methods
        public void AddRef(ref Event ev)
        {
            // Adds without checking for duplicates, so an event added twice is counted twice by
            // every counter.
            events.Add(ev);
        }
        //Utility Checker Methods
        public int GetNSelectedEvents()
        {
            int N = 0;
            foreach (Event ev in events)
            {
                if (ev.IsSelected)
                {
                    N++;
                }
            }
            return N;
        }
        public int GetNFeedbacks()
        {
            // Counts selected events, giving the same number as GetNSelectedEvents.
            int N = 0;
            foreach (Event ev in events)
            {
                if (ev.IsSelected)
                {
                    N++;
                }
            }
            return N;
        }
        public int GetNError()
        {
            int N = 0;
            foreach (Event ev in events)
            {
                if (ev.IsSelected)
                {
                    foreach(Error err in ev.errors)
                    {
                        if (err.level == Error.error_level.ERROR)
                            N++;
                    }
                }

            }
            return N;
        }
        public int GetNWarning()
        {
            int N = 0;
            foreach (Event ev in events)
            {
                if (ev.IsSelected)
                {
                    foreach (Error err in ev.errors)
                    {
                        if (err.level == Error.error_level.WARNING)
                            N++;
                    }
                }

            }
            return N;
        }
        public int GetNWrongFeedbacks()
        {
            // n_err is reset for each event, so each selected event counts at most once. For
            // example, three selected events where one has two ERROR entries and one has only
            // WARNING entries give 1.
            int N = 0,n_err;
            foreach (Event ev in events)
            {
                if (ev.IsSelected)
                {
                    n_err = 0;
                    foreach (Error err in ev.errors)
                    {
                        if (err.level == Error.error_level.ERROR)
                            n_err++;
                    }
                    if (n_err != 0)
                        N++;
                }

            }
            return N;

        }
    }// End Lab
}
