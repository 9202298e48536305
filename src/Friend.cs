/*
 * Serializable data holders for a friend entry and an app request. Neither constructor sets
 * Avatar, so it starts null. Friend's avatar is attached later through SetAvatar, and AppRequest's
 * by assigning the public field.
 */
using System;
using UnityEngine;

[Serializable]
public class Friend
{
    public  string Id;
    public string Name;
    public bool IsPlaying;
    public string PicUrl;
    public Texture2D Avatar;

    public Friend(string id, string name, string picUrl, bool isPlaying)
    {
        Id = id;
        Name = name;
        PicUrl = picUrl;
        IsPlaying = isPlaying;
    }

    public void SetAvatar(Texture2D avatar)
    {
        Avatar = avatar;
    }
}

[Serializable]
public class AppRequest
{
    public string Message;
    public string Type;
    public string FromUserID;

    /// <summary>
    /// ID and FromUserID are filled from separate constructor arguments.
    /// </summary>
    public string ID;
    public string FullName;
    public Texture2D Avatar;

    public AppRequest(string id, string message, string type, string fullName, string fromUserID)
    {
        ID = id;
        Message = message;
        Type = type;
        FullName = fullName;
        FromUserID = fromUserID;
    }
}
