using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Holds the signed-in profile. Each profile is kept in PlayerPrefs under "User" + its user id,
/// as the Base64 text of its XmlSerializer form, the format SplashScreen's debug start reads.
/// </summary>
public static class SaveLoad
{
    public static Users savedUsers;
    public static User savedUser;
    public static string _userId;

    public static void Save()
    {
        XmlSerializer serializer = new XmlSerializer(typeof(User));
        MemoryStream stream = new MemoryStream();
        serializer.Serialize(stream, savedUser);
        PlayerPrefs.SetString("User" + _userId, System.Convert.ToBase64String(stream.ToArray()));
        PlayerPrefs.Save();
    }

    public static void Load(string userId, bool remember)
    {
        Load(userId, remember, string.Empty);
    }

    /// <summary>
    /// The demo's profile is named "Free Version" when it is new; MenuScript hides account
    /// management for that name.
    /// </summary>
    public static void LoadDemoVersion()
    {
        Load("demo", false, "Free Version");
    }

    /// <summary>
    /// A missing or empty stored value gives a new profile named newName. Profiles stored with
    /// fewer worlds than Globals.numWorlds get empty ones added, as in SplashScreen's debug start.
    /// </summary>
    static void Load(string userId, bool remember, string newName)
    {
        _userId = userId;
        Users users = new Users(true);
        string text = PlayerPrefs.GetString("User" + userId);
        if (text != string.Empty)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(User));
            User user = (User)serializer.Deserialize(new MemoryStream(System.Convert.FromBase64String(text)));
            int worldLength = user.worlds.Length;
            System.Array.Resize<WorldSave>(ref user.worlds, Globals.numWorlds);
            for (int j = worldLength; j < Globals.numWorlds; j++)
            {
                user.worlds[j] = new User().worlds[j];
            }
            users.isNew = false;
            users.users[users.currentUser] = user;
        }
        else
        {
            users.GetCurrentUser().name = newName;
        }
        users.ChangeCurrentUser(0);
        savedUsers = users;

        if (remember)
        {
            PlayerPrefs.SetString("userID2", userId);
            PlayerPrefs.SetString("userID2name", savedUser.name);
            PlayerPrefs.Save();
        }
        SceneManager.LoadScene("Menu");
    }

    public static string LoadUserId()
    {
        return PlayerPrefs.GetString("userID");
    }

    public static void SaveUserId(string userId)
    {
        PlayerPrefs.SetString("userID", userId);
        PlayerPrefs.Save();
    }

    public static void ClearUserId()
    {
        PlayerPrefs.DeleteKey("userID");
        PlayerPrefs.Save();
    }

    public static void ClearUserId2()
    {
        PlayerPrefs.DeleteKey("userID2");
        PlayerPrefs.DeleteKey("userID2name");
        PlayerPrefs.Save();
    }
}
