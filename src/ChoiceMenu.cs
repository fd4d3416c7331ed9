/// <summary>
/// A menu of choices, such as tile types or help sections.
/// </summary>
public class ChoiceMenu : MenuController
{
}
