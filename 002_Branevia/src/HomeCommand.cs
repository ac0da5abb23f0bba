/// <summary>
/// Home menu choices, where None at -1 means no command.
/// </summary>
public enum HomeCommand
{
    None = -1,
    NewGame = 0,
    Continue = 1,
    Quit = 2
}
