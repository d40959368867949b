using System.Collections.Generic;

namespace GALNOTIA.DataFeed
{
    /// <summary>
    /// The logged-in user, filled from the login and the broker's profile.
    /// </summary>
    public static class UserProfile
    {
        public static string LoginId = "";
        public static string Name;
        public static string BrokerName;
        public static string PanNumber;
        public static string EmailId;
        public static List<string> DematId;
        public static List<string> Banks;
        public static bool BackOfficeEnabled;
        public static List<string> Exchanges = new List<string>();
    }

    /// <summary>
    /// The broker's profile answer.
    /// </summary>
    public class ProfileResponse
    {
        public bool backoffice_enabled;
        public List<string> banks;
        public string broker_name;
        public string pan_number;
        public string email_address;
        public List<string> dp_ids;
        public string name;
        public List<string> exchanges;
    }
}
