/*
 * Holds one social-network user's profile, score, avatar texture and pending request, and defines
 * identity and ordering for such users. Two users are equal when their Id matches, and sorting a
 * list of them puts higher scores first. Copy builds a new instance that carries over every field,
 * and it creates a fresh request object rather than sharing the original one.
 */
using UnityEngine;

public class FBUserInfo : System.IEquatable<FBUserInfo>, System.IComparable<FBUserInfo>
{
  public FBUserInfo(string id, string firstName, string gender, string lastName, string name, float timeZone, string avatarUrl = "")
  {
    Id = id;
    FirstName = firstName;
    Gender = gender;
    LastName = lastName;
    Name = name;
    TimeZone = timeZone;
    Score = 0;

    AvatarUrl = avatarUrl;
    AvatarTexture = null;
    Request = null;
  }

  public FBUserInfo(string id, string name, int score = 0, Texture2D texture = null, FBRequestInfo request = null)
  {
    Id = id;
    Name = name;
    Score = score;

    AvatarUrl = string.Empty;
    AvatarTexture = texture;
    Request = request;
  }

  /// <summary>
  /// Only Id and AvatarTexture are set; the other strings stay null and Score stays 0.
  /// </summary>
  public FBUserInfo(string id, Texture2D texture)
  {
    Id = id;
    AvatarTexture = texture;
  }

  public string Id { get; private set; }
  public string FirstName { get; private set; }
  public string Gender { get; private set; }
  public string LastName { get; private set; }
  public string Name { get; private set; }
  public float TimeZone { get; private set; }
  public int Score { get; set; }
  public string AvatarUrl { get; private set; }
  public Texture2D AvatarTexture { get; set; }
  public FBRequestInfo Request { get; set; } 

  public override bool Equals(object obj)
  {
    FBUserInfo other = obj as FBUserInfo;

    if (other == null)
    {
      return false;
    }
    else
    {
      return Equals(other);
    }
  }

  public bool Equals(FBUserInfo other)
  {
    if (other == null)
    {
      return false;
    }

    // Only Id takes part in equality, so two objects with different scores or textures still
    // compare equal.
    return other.Id == Id;
  }

  public override int GetHashCode()
  {
    // Hashes on Id alone, so it stays consistent with Equals and users can act as dictionary keys.
    return Id.GetHashCode();
  }

  public int CompareTo(FBUserInfo compareUser)
  {
    if (compareUser == null)
    {
      return -1;
    }

    // Negating the comparison gives descending order by score: with scores 10 and 5, the 10-point
    // user sorts first.
    return (-1) * Score.CompareTo(compareUser.Score);
  }

  public static FBUserInfo Copy(FBUserInfo other)
  {
    FBUserInfo user = new FBUserInfo(other.Id, other.FirstName, other.Gender, other.LastName, other.Name, other.TimeZone, other.AvatarUrl);
    user.Score = other.Score;
    // The texture reference is shared with the source, not duplicated.
    user.AvatarTexture = other.AvatarTexture;

    if (other.Request != null)
    {
      // A new request object is built from the Id and Message, so changing the copy's Request does
      // not touch the source's.
      user.Request = new FBRequestInfo(other.Request.Id, other.Request.Message);
    }

    return user;
  }
}
