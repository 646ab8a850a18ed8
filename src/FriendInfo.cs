using System;
using ExitGames.Client.Photon;

/// <summary>
/// Info about a photon user and if / where he/she plays. Set and Updated by OpFindFriends.
/// </summary>
/// <remarks>Used to store friends.</remarks>
public class FriendInfo
{
    [Obsolete("Use UserId.")]
    public string Name { get { return this.UserId; } }

    public string UserId { get; protected internal set; }

    public bool IsOnline { get; protected internal set; }

    public string Room { get; protected internal set; }

    /// <summary>
    /// True only when the friend is online and has a non-empty room name.
    /// </summary>
    public bool IsInRoom { get { return this.IsOnline && !string.IsNullOrEmpty(this.Room); } }

    public override string ToString()
    {
        // Produces "id\t is: offline", "playing" or "on master". Offline takes precedence over any
        // room value.
        return string.Format("{0}\t is: {1}", this.UserId, ((!this.IsOnline) ? "offline" : (this.IsInRoom) ? "playing" : "on master"));
    }
}
