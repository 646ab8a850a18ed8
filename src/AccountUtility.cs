using UnityEngine;

public static class AccountUtility
{
    /// <summary>
    /// Makes a guest account only when there is none yet, so a scene load keeps the current one.
    /// </summary>
    public static void GenerateGuest()
    {
        if (Authentication.instance.MyAccount == null)
        {
            Authentication.instance.MyAccount = new Account { username = "Guest" + Random.Range(1000, 10000), level = 1 };
        }
    }

    public static bool IsEnoughLevel(Account account, int level)
    {
        return account.level >= level;
    }
}
