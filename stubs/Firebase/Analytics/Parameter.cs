// Stand-in for Firebase's Firebase.Analytics.Parameter: a named event parameter.
namespace Firebase.Analytics
{
    public class Parameter
    {
        public Parameter(string parameterName, string parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        public string Name { get; }
        public string Value { get; }
    }
}
