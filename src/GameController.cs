using thelab.mvc;

/// <summary>
/// The match level's outcome and its board's state machine.
/// </summary>
public class GameController : Controller<MVC.Game>
{
    public bool GameOver;
    public bool Win;
    public HSM hsm = new HSM();
}
