using UnityEngine;
using System.Collections;

/// <summary>
/// Holds the signed-in account. The ranking lives on the account server, a sign-in service that
/// is not part of this build, so only guest accounts exist here.
/// </summary>
public class Authentication : MonoBehaviour
{
    public static Authentication instance;

    public Account MyAccount;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// A guest account has no place in the server's ranking: this ends after one frame and leaves
    /// MyAccount as it is.
    /// </summary>
    public IEnumerator _GetPositionInRanking()
    {
        yield return null;
    }
}

public class Account
{
    public string username;
    public int level;
    public float experience;
    public int kills;
    public int deaths;
}
