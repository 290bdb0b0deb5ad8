// Stand-in for Firebase's Firebase.Database.DatabaseReference: a path into the stand-in database.
using System;
using System.Threading.Tasks;

namespace Firebase.Database
{
    public class DatabaseReference
    {
        private readonly FirebaseDatabase _database;
        private readonly string _path;

        internal DatabaseReference(FirebaseDatabase database, string path)
        {
            _database = database;
            _path = path;
        }

        // Fires once with the current value when a handler is added, and again each time the value here changes.
        public event EventHandler<ValueChangedEventArgs> ValueChanged
        {
            add => _database.AddHandler(_path, value);
            remove => _database.RemoveHandler(_path, value);
        }

        public DatabaseReference Child(string pathString)
        {
            return new DatabaseReference(_database, FirebaseDatabase.Combine(_path, pathString));
        }

        public Task<DataSnapshot> GetValueAsync()
        {
            return Task.FromResult(_database.Read(_path));
        }

        public Task SetRawJsonValueAsync(string jsonValue)
        {
            try
            {
                _database.Write(_path, jsonValue);
                return Task.CompletedTask;
            }
            catch (Exception e)
            {
                return Task.FromException(e);
            }
        }
    }
}
