// Stand-in for Firebase's Firebase.Database.ValueChangedEventArgs: carries the new value at the watched path.
using System;

namespace Firebase.Database
{
    public class ValueChangedEventArgs : EventArgs
    {
        internal ValueChangedEventArgs(DataSnapshot snapshot)
        {
            Snapshot = snapshot;
        }

        public DataSnapshot Snapshot { get; }
    }
}
