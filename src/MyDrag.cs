/// <summary>
/// The draggable pattern image. Enabled switches DragEvent's enable.
/// </summary>
public class MyDrag : DragEvent
{
    public bool Enabled
    {
        get { return enable; }
        set { enable = value; }
    }
}
