/*
 * Keeps the list of saved users and the index of the current one. Adding or switching a user also
 * points SaveLoad.savedUser at it, which other code reads for settings.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Users
{
    public System.Collections.Generic.List<User> users;
    public int currentUser;
    public bool isNew;
    public bool[] fullVersionChapters = new bool[4];

    public Users()
    {
    }

    public Users(bool n)
    {
        users = new System.Collections.Generic.List<User>();
        isNew = true;
        AddUser("");// konstruktor domyślny użytkownika
    }

    public bool IsEmpty()
    {
        return users.Count == 0;
    }

    /// <summary>
    /// Indexes the list directly, so a currentUser outside 0 to Count-1 throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public User GetCurrentUser()
    {
        return users[currentUser];
    }

    public void ChangeCurrentUser(int num)
    {
        currentUser = num;
        SaveLoad.savedUser = GetCurrentUser();
    }

    public void AddUser(string name)
    {
        currentUser = users.Count;// nowo dodany bedzie na koncu
        users.Add(new User(name));
        SaveLoad.savedUser = GetCurrentUser();
    }

    public List<User> GetUsers()
    {
        return users;
    }
}
