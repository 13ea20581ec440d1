/// <summary>
/// A label on a board item, such as the lives of an ooze.
/// </summary>
public class TextLabel : UILabel
{
    public void SetText(string text)
    {
        this.text = text;
    }
}
