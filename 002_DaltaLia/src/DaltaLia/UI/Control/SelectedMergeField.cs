namespace DaltaLia.UI.Control
{
    /// <summary>
    /// The template field being filled from an Excel selection: its character span in the text
    /// and its position among the fields. Position -1 is the To field.
    /// </summary>
    public class SelectedMergeField
    {
        public SelectedMergeField()
        {
            Position = -1;
        }

        public int Position { get; set; }

        public int Start { get; set; }

        public int End { get; set; }

        public bool isToField()
        {
            return Position == -1;
        }
    }
}
