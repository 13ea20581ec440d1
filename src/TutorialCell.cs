/// <summary>
/// One board cell of a tutorial step: whether it is shown and whether it can be touched.
/// </summary>
[System.Serializable]
public class TutorialCell
{
    public bool isVisible;
    public bool canMove;
}
