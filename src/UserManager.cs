/*
 * Builds one user manager on first use. It loads the saved User from user.json in the persistent
 * data folder, or starts a new User when the file is absent. saveCurrentUser writes currentUser
 * back as JSON, replacing the file.
 */
using UnityEngine;
using System.IO;
using Models;

public class UserManager
{
    private static UserManager sharedManager;
    public static UserManager SharedManager
    {
        get
        {
            if (sharedManager == null)
            {
                sharedManager = new UserManager();
            }
            return sharedManager;
        }
    }

    public User currentUser;

    public UserManager()
    {
        if (File.Exists(filePath()))
        {
            currentUser = JsonUtility.FromJson<User>(File.ReadAllText(filePath()));
        }
        else
        {
            currentUser = new User();
        }
    }

    public void saveCurrentUser()
    {
        File.WriteAllText(filePath(), JsonUtility.ToJson(currentUser));
    }

    private string filePath()
    {
        return Path.Combine(Application.persistentDataPath, "user.json");
    }
}
