/// <summary>
/// Tutorial steps opened from the task window; each value is the step TutorialManager.SetTutorial runs.
/// </summary>
public enum TutorialWindow
{
    Task = 1,
    GetReward = 8,
    FriendsfeedTab = 10,
    FriendsTab = 11
}
