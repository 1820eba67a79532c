// Stand-in for Firebase Analytics (Firebase.Analytics): logging an event prints it instead of
// sending it.
using System;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            Console.WriteLine("analytics: " + name + " " + parameterName + "=" + parameterValue);
        }
    }
}
