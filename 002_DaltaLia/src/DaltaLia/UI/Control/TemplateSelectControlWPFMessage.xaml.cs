/*
 * Hosts a rich-text editor for message templates: a template picked in the combo box is loaded as
 * text, placeholder tags are normalised to `<unspecified>` and coloured blue, and the user can
 * edit, add placeholders, cancel or read the text back. Templates come lazily from the shared
 * service query helper, and each combo index is mapped back to a template by skipping templates
 * without a description. A set of flags (newText, keyboard, richTextBoxChanged) decides what the
 * status label shows and whether the text counts as changed. Searches over the document work on
 * plain-text offsets, which GetTextPositionAtOffset turns back into document positions. Most
 * search loops end when a search returns null and the next call on it throws into an enclosing
 * catch.
 */
using DalleBex;
using DalleBex.Utils;
using DaltaLia.UI.ExcelForm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Forms = System.Windows.Forms;

namespace DaltaLia.UI.Control
{
    public partial class TemplateSelectControlWPFMessage : UserControl, INotifyPropertyChanged
    {
        private Microsoft.Office.Interop.Excel.Range targetRange = null;
        private bool deliverAtChecked = false;
        private SelectedMergeField currentMergeFieldX = null;
        /// <summary>
        /// Backing field for ParentWindow, which decides where TemplateItemDictonary reads from.
        /// </summary>
        System.Windows.Forms.Form baseWindow = null;
        /// <summary>
        /// Set once text or templates have been loaded from outside; until then, text changes never
        /// mark RichTextBoxChanged.
        /// </summary>
        bool newText = false;
        bool richTextBoxChanged = false;
        /// <summary>
        /// Set by any key press and cleared on a template change, so the status label can tell
        /// typed edits from programmatic loads.
        /// </summary>
        private bool keyboard = false;

        public event PropertyChangedEventHandler PropertyChanged;

        private void templateCB_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Loading the template text first means the label reset below wins over whatever
            // textChanged wrote while the text was being replaced.
            populateTemplate();
            keyboard = false;
            labelMessages.Content = "Start editing text";
            labelMessages.Foreground = Brushes.Black;
        }

        private Drarodor.Rest.Entity.Template lastSelectedTemplate = null;
        private int lastSelectedIndex = -1;

        public Drarodor.Rest.Entity.Template SelectedTemplate
        {
            // Caches a clone of the selected template per index, so repeated reads return the same
            // copy and edits to it do not touch the shared collection. The clone is reused while
            // the selected index stays the same; Clear(true) resets the cached index so the next
            // read clones again.
            get
            {
                int targetIndex = templateCB.SelectedIndex;
                if (targetIndex < 0)
                {
                    return null;
                }

                if (targetIndex != lastSelectedIndex)
                {
                    lastSelectedIndex = targetIndex;
                    Drarodor.Rest.Entity.Template currentTemplate = listedTemplate(targetIndex);
                    lastSelectedTemplate = currentTemplate.clone();
                }
                return lastSelectedTemplate;
            }
        }

        /// <summary>
        /// Take selected Template and sets Text fox rigth 
        /// </summary>
        public void populateTemplate()
        {
            try
            {
                // The editor is disabled while its content is rebuilt and re-enabled on both the
                // normal and the exception path.
                rtf1.IsEnabled = false;

                //Selecting Template text in RichTextBox
                rtf1.Document.Blocks.Clear();
                int index = templateCB.SelectedIndex;

                string templateText = listedTemplate(index).text.Trim();

                Paragraph paraToInsert = new Paragraph(new Run(templateText));
                rtf1.Document.Blocks.Add(paraToInsert);
                TextRange fieldFind = new TextRange(rtf1.Document.ContentStart, rtf1.Document.ContentEnd);
                TextRange foundText;
                try
                {
                    fieldFind = new TextRange(rtf1.Document.ContentStart, rtf1.Document.ContentEnd);
                    // Both alternative tag forms are rewritten to the single `<unspecified>` form,
                    // so the pairing and colouring steps below only search for one tag.
                    Replace("<unspecified/>");
                    Replace("<input/>");

                    // Adjacent tags get a space between them, for example
                    // `<unspecified><unspecified>` becomes `<unspecified> <unspecified>`. When no
                    // pair is left, the search returns null, the assignment on it throws, and the
                    // empty catch ends this step.
                    TextRange updateUnspecified = FindTextInRange(fieldFind, "<unspecified><unspecified>");
                    updateUnspecified.Text = "<unspecified> <unspecified>";
                    while (updateUnspecified != null)
                    {
                        fieldFind = new TextRange(updateUnspecified.End, rtf1.Document.ContentEnd);
                        updateUnspecified = FindTextInRange(fieldFind, "<unspecified><unspecified>");
                        updateUnspecified.Text = "<unspecified> <unspecified>";
                    }
                }
                catch { }

                fieldFind = new TextRange(rtf1.Document.ContentStart, rtf1.Document.ContentEnd);
                // Each `<unspecified>` is coloured blue, searching from the end of the previous
                // match. After the last match the null result makes the call throw, so the outer
                // catch is the usual way out of this loop.
                foundText = FindTextInRange(fieldFind, "<unspecified>");
                foundText.ApplyPropertyValue(TextElement.ForegroundProperty, Blue);

                while (foundText != null)
                {
                    fieldFind = new TextRange(foundText.End, rtf1.Document.ContentEnd);
                    foundText = FindTextInRange(fieldFind, "<unspecified>");
                    foundText.ApplyPropertyValue(TextElement.ForegroundProperty, Blue);
                }
                rtf1.IsEnabled = true;
            }
            catch (Exception)
            {
                rtf1.IsEnabled = true;
            }
        }

        private void Replace(string original)
        {
            // Sets the whole document black, then replaces every occurrence of the given tag with
            // `<unspecified>`, one match at a time from the end of the previous one. The search
            // ignores case. The loop ends through the catch once no match is left.
            try
            {
                rtf1.SelectAll();
                rtf1.Selection.ApplyPropertyValue(TextElement.ForegroundProperty, Brushes.Black);
                TextRange fieldFind = new TextRange(rtf1.Document.ContentStart, rtf1.Document.ContentEnd);
                TextRange foundText = FindTextInRange(fieldFind, original);
                foundText.Text = "<unspecified>";

                while (foundText != null)
                {
                    fieldFind = new TextRange(foundText.End, rtf1.Document.ContentEnd);
                    foundText = FindTextInRange(fieldFind, original);
                    foundText.Text = "<unspecified>";
                }
            }
            catch (Exception)
            {
                return;
            }
        }

        public TemplateSelectControlWPFMessage()
        {
            InitializeComponent();
            rtf1.Background = Brushes.WhiteSmoke;
            // Passing true registers the handler even for mouse-down events that the RichTextBox
            // has already handled.
            rtf1.AddHandler(UserControl.MouseDownEvent, new MouseButtonEventHandler(Button_MouseDown), true);
        }

        public void PopulateRichTextBox(string externalRtf1Content)
        {
            // Collapses the grid row named row to zero height before loading the external text.
            row.Height = new GridLength(0);
            rtf1.SelectAll();
            rtf1.Selection.Text = externalRtf1Content;
            // Externally supplied text goes through the same tag normalising and colouring as a
            // template loaded from the combo.
            RecolourUnspecified();
            newText = true;
        }

        public void SetTemplateComboBox()
        {
            initTemplates();
            newText = true;
        }

        /// <summary>
        /// In new-template mode the combo is cleared and hidden and a blank name box is shown
        /// instead. Otherwise templates are reloaded and the combo reselects the given name,
        /// matching it against the description strings in the list, or selects the first entry when
        /// the name is empty.
        /// </summary>
        public void NewTemplate(bool newTemplateMode, string templateName)
        {
            if (newTemplateMode)
            {
                templateCB.SelectedIndex = -1;
                newTemplateTextBox.Text = "";
                newTemplateTextBox.Visibility = Visibility.Visible;
                templateCB.Visibility = Visibility.Hidden;
            }
            else
            {
                initTemplates();
                newTemplateTextBox.Visibility = Visibility.Hidden;
                templateCB.Visibility = Visibility.Visible;

                // Set Template CB to prior selected text

                if (templateName == "")
                {
                    templateCB.SelectedIndex = 0;
                }
                else
                {
                    templateCB.SelectedItem = templateName;
                }
            }
        }

        public string GetTemplateName()
        {
            // An empty name still gets returned after the error box, so callers have to check for
            // an empty result themselves.
            if (newTemplateTextBox.Text == "")
            {
                MessageBox.Show("Template name cannot be empty", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            return newTemplateTextBox.Text;
        }

        public void RefreshTemplates()
        {
            initTemplates();
        }

        /// <summary>
        /// Rebuilds the combo from descriptions, skipping null ones in the same way listedTemplate
        /// does, so combo indexes and template positions stay aligned. The earlier selection is
        /// restored by index only, so it points to a different template if the list order changed.
        /// Any exception leaves the combo as far as it got.
        /// </summary>
        public void initTemplates()
        {
            try
            {
                int originalIndex = templateCB.SelectedIndex;
                templateCB.Items.Clear();
                foreach (var templateItem in TemplateCollection)
                {
                    var txt = templateItem.description;
                    if (txt != null)
                    {
                        templateCB.Items.Add(txt);
                    }
                }

                if (TemplateCollection.Count > 0)
                {
                    populateTemplate();
                }
                if (originalIndex != -1)
                {
                    templateCB.SelectedIndex = originalIndex;
                }
            }
            catch (Exception) {
            }
        }

        /// <summary>
        /// Puts a space on each side of every tag delimiter and then returns the full plain text.
        /// For example `a&lt;b&gt;c` becomes `a &lt;b&gt; c`, because '&lt;' gets a space before it
        /// and '&gt;' gets one after it.
        /// </summary>
        public string GetRichTextBoxText()
        {
            TextRange fieldFind = new TextRange(rtf1.Document.ContentStart, rtf1.Document.ContentEnd);
            TextRange foundText;

            //limit insert of <unspecified to text to tag and not inside"
            try
            {
                fieldFind = new TextRange(rtf1.Document.ContentStart, rtf1.Document.ContentEnd);
                // Each match covers the character before '<' plus the '<' itself. If that
                // character is not a space, a space is inserted before the '<'. For example `a<`
                // is rewritten as `a <`.
                foundText = FindTextInRangeOffset(fieldFind, "<", false);
                do
                {
                    if (foundText.Text[0].ToString() != " ")
                    {
                        foundText.Text = foundText.Text.Insert(foundText.Text.IndexOf('<'), " ");
                    }
                    fieldFind = new TextRange(foundText.End, rtf1.Document.ContentEnd);
                    foundText = FindTextInRangeOffset(fieldFind, "<", false);
                } while (foundText != null);
            }
            catch
            {
                //ignored
            }

            //limit insert of <unspecified to text to tag and not inside"
            try
            {
                fieldFind = new TextRange(rtf1.Document.ContentStart, rtf1.Document.ContentEnd);
                // Each match covers '>' plus the character after it. If that character is not a
                // space, the range is rewritten as '>', a space, then that character. For example
                // `>b` becomes `> b`.
                foundText = FindTextInRangeOffset(fieldFind, ">", true);
                do
                {
                    if (foundText.Text[1].ToString() != " ")
                    {
                        foundText.Text = "> " + foundText.Text[1].ToString();
                    }
                    fieldFind = new TextRange(foundText.End, rtf1.Document.ContentEnd);
                    foundText = FindTextInRangeOffset(fieldFind, ">", true);
                } while (foundText != null);
            }
            catch
            {
                //ignored
            }

            // Reading the selection after SelectAll returns the whole document as plain text.
            rtf1.SelectAll();
            return rtf1.Selection.Text;
        }

        /// <summary>
        /// Finds the text together with the character before it, or the character after it when forward is set
        /// </summary>
        public TextRange FindTextInRangeOffset(TextRange searchRange, string searchText, bool forward)
        {
            // Matching is ordinal and ignores case. The plain-text offset is turned into document
            // positions by GetTextPositionAtOffset. The returned range is one character longer
            // than the search text, starting at the match or one character before it. Any failure
            // while building the range gives null.
            int offset = searchRange.Text.IndexOf(searchText, StringComparison.OrdinalIgnoreCase);

            if (offset < 0)
            {
                return null;
            }

            else
            {
                TextRange result;
                try
                {
                    if (forward)
                    {
                        TextPointer start = GetTextPositionAtOffset(searchRange.Start, offset);
                        result = new TextRange(start, GetTextPositionAtOffset(start, searchText.Length + 1));
                    }
                    else
                    {
                        TextPointer start = GetTextPositionAtOffset(searchRange.Start, offset - 1);
                        result = new TextRange(start, GetTextPositionAtOffset(start, searchText.Length + 1));
                    }
                }
                catch
                {
                    result = null;
                }

                return result;
            }
        }

        private void textChanged(object sender, TextChangedEventArgs e)
        {
            // Only after text has been loaded from outside does a change count as an edit. The
            // label then reports an edit only if a key was pressed since the last template change.
            if (newText)
            {
                RichTextBoxChanged = true;
                if (keyboard)
                {
                    labelMessages.Content = "Text has been edited";
                    labelMessages.Foreground = Brushes.Black;
                }
                else
                {
                    labelMessages.Content = "Start editing text";
                    labelMessages.Foreground = Brushes.Black;
                }
                
            }
            else
            {
                labelMessages.Content = "Start editing text";
                labelMessages.Foreground = Brushes.Black;
            }

        }

        private void keyPressed(object sender, KeyEventArgs e)
        {
            keyboard = true;
        }

        /// <summary>
        /// Repeats the normalising and colouring steps of populateTemplate on whatever text the
        /// editor already holds, without reloading a template. It also ends with the editor
        /// enabled, even though it never disables it.
        /// </summary>
        private void RecolourUnspecified()
        {
            try
            {
                rtf1.SelectAll();
                rtf1.Selection.ApplyPropertyValue(TextElement.ForegroundProperty, Brushes.Black);
                TextRange fieldFind = new TextRange(rtf1.Document.ContentStart, rtf1.Document.ContentEnd);
                TextRange foundText;

                try
                {
                    fieldFind = new TextRange(rtf1.Document.ContentStart, rtf1.Document.ContentEnd);
                    Replace("<unspecified/>");
                    Replace("<input/>");

                    TextRange updateUnspecified = FindTextInRange(fieldFind, "<unspecified><unspecified>");
                    updateUnspecified.Text = "<unspecified> <unspecified>";
                    while (updateUnspecified != null)
                    {
                        fieldFind = new TextRange(updateUnspecified.End, rtf1.Document.ContentEnd);
                        updateUnspecified = FindTextInRange(fieldFind, "<unspecified><unspecified>");
                        updateUnspecified.Text = "<unspecified> <unspecified>";
                    }
                }
                catch { }

                fieldFind = new TextRange(rtf1.Document.ContentStart, rtf1.Document.ContentEnd);
                foundText = FindTextInRange(fieldFind, "<unspecified>");
                foundText.ApplyPropertyValue(TextElement.ForegroundProperty, Blue);

                while (foundText != null)
                {
                    fieldFind = new TextRange(foundText.End, rtf1.Document.ContentEnd);
                    foundText = FindTextInRange(fieldFind, "<unspecified>");
                    foundText.ApplyPropertyValue(TextElement.ForegroundProperty, Blue);
                }
                rtf1.IsEnabled = true;
            }
            catch (Exception)
            {
                rtf1.IsEnabled = true;
            }
        }

        public TextRange FindTextInRange(TextRange searchRange, string searchText)
        {
            // The offset comes from the plain text of the range, with paragraph ends as line
            // breaks, and GetTextPositionAtOffset converts it back into document positions. With
            // no match the result is null, which callers rely on to end their loops.
            int offset = searchRange.Text.IndexOf(searchText, StringComparison.OrdinalIgnoreCase);
            if (offset < 0)
            {
                return null;
            }
            TextPointer start = GetTextPositionAtOffset(searchRange.Start, offset);
            return new TextRange(start, GetTextPositionAtOffset(start, searchText.Length));
        }

        /// <summary>
        /// The template behind a combo entry: the combo lists only the templates with a
        /// description, in collection order.
        /// </summary>
        private Drarodor.Rest.Entity.Template listedTemplate(int comboIndex)
        {
            // Uses the same null-description filter as initTemplates, so a combo index of 2 gives
            // the third template that has a description. An index of -1 or past the end makes
            // ElementAt throw.
            return TemplateCollection.Where(t => t.description != null).ElementAt(comboIndex);
        }

        /// <summary>
        /// Maps a character count to a position by counting text-run characters and skipping
        /// element boundaries. With runs "ab" and "cde", a count of 4 skips 2 in the first run and
        /// lands 2 into the second. A paragraph end counts as the line break that TextRange.Text
        /// gives it. A count past the end returns the last position reached.
        /// </summary>
        private TextPointer GetTextPositionAtOffset(TextPointer position, int characterCount)
        {
            TextPointer nextPosition;
            for (; position != null; position = nextPosition)
            {
                if (position.GetPointerContext(LogicalDirection.Forward) == TextPointerContext.Text)
                {
                    int count = position.GetTextRunLength(LogicalDirection.Forward);
                    if (characterCount <= count)
                    {
                        return position.GetPositionAtOffset(characterCount);
                    }

                    characterCount -= count;
                }
                else if (position.GetPointerContext(LogicalDirection.Forward) == TextPointerContext.ElementEnd && position.GetAdjacentElement(LogicalDirection.Forward) is Paragraph)
                {
                    characterCount -= Environment.NewLine.Length;
                }

                // At the end of the document the last position reached is returned instead of
                // null, so callers always get a usable pointer.
                nextPosition = position.GetNextContextPosition(LogicalDirection.Forward);
                if (nextPosition == null)
                {
                    return position;
                }
            }
            return position;
        }

        private void Button_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Returns the text as it was before switching modes, so a caller can later pass it to
        /// Cancel to restore it. The background shows the mode: white while editable, WhiteSmoke
        /// while read-only, as set at construction. Entering edit mode puts the caret at the end
        /// and focuses the editor.
        /// </summary>
        public string EditRichTextBox(bool edit)
        {
            rtf1.SelectAll();
            string returnResult = rtf1.Selection.Text;
            if (edit)
            {
                rtf1.IsReadOnly = false;
                rtf1.Background = Brushes.White;

                TextPointer cp = rtf1.CaretPosition;
                cp = cp.DocumentEnd;
                rtf1.CaretPosition = cp;
                Keyboard.Focus(rtf1);
            }
            else
            {
                rtf1.IsReadOnly = true;
                rtf1.Background = Brushes.WhiteSmoke;
            }
            return returnResult;
        }

        public void PlaceCursorAtEnd()
        {
            TextPointer cp = rtf1.CaretPosition;
            cp = cp.DocumentEnd;
            rtf1.CaretPosition = cp;
            Keyboard.Focus(rtf1);
        }

        public void Cancel(string cancelRtf1)
        {
            rtf1.SelectAll();
            rtf1.Selection.Text = cancelRtf1;
        }

        /// <summary>
        /// With newTemplate set, the cached selection index is reset so SelectedTemplate clones a
        /// fresh template on its next read.
        /// </summary>
        public void Clear(bool newTemplate)
        {
            rtf1.SelectAll();
            rtf1.Selection.Text = "";
            if (newTemplate)
            {
                lastSelectedIndex = -1;
            }
        }

        public void AddField()
        {
            // Replaces the current selection with the tag, or inserts it at the caret when nothing
            // is selected. The tag stays black until a later recolour, and the caret moves after
            // it.
            rtf1.Selection.Text = "<unspecified>";
            rtf1.Selection.ApplyPropertyValue(TextElement.ForegroundProperty, Brushes.Black);
            rtf1.CaretPosition = rtf1.Selection.End;
            Keyboard.Focus(rtf1);
        }

        public System.Collections.ObjectModel.ObservableCollection<Drarodor.Rest.Entity.Template> TemplateCollection
        {
            // Fetches templates from the shared query helper the first time none are present.
            // Every read then returns the helper's collection, so the combo and listedTemplate see
            // the same list.
            get
            {
                if (!ServiceUtil.CurrentServiceUtilInstance.QueryHelper.HasTemplates)
                {
                    ServiceUtil.CurrentServiceUtilInstance.QueryHelper.FetchTemplates();
                }
                return ServiceUtil.CurrentServiceUtilInstance.QueryHelper.TemplateCollection;
            }
        }

        /// <summary>
        /// ARGB colour string used when placeholder tags are coloured.
        /// </summary>
        private static string Blue = "#FF0078D7";
        public string MessageText { get; set; }

        public P1AddinModule P1Addin
        {
            get { return P1AddinModule.CurrentInstance; }
        }

        /// <summary>
        /// Returns the whole document as plain text, the same text GetRichTextBoxText reads through
        /// a selection.
        /// </summary>
        private string ConvertRichTextBoxContentsToString(RichTextBox rtb)
        {
            TextRange textRange = new TextRange(
                rtb.Document.ContentStart,
                rtb.Document.ContentEnd);

            return textRange.Text;
        }

        public void clearScreen()
        {
            global::System.Windows.MessageBox.Show("Clear screen for template apply!");
        }

        public Forms.Form ParentWindow
        {
            get { return baseWindow; }
            set { baseWindow = value; }
        }

        public Dictionary<string, string> TemplateItemDictonary
        {
            // Reads from the parent form only when it is one of the two known form types.
            // Otherwise a new empty dictionary is returned on every call, so additions to it are
            // not kept.
            get
            {
                if (this.ParentWindow is TemplateForm)
                {
                     return (this.ParentWindow as TemplateForm).TemplateItemDictonary;
                }
                else if (this.ParentWindow is SendWizardForm)
                {
                    return (this.ParentWindow as SendWizardForm).TemplateItemDictonary;
                }else 
                {
                    return new Dictionary<string, string>();
                }
            }
        }

        public bool RichTextBoxChanged
        {
            get { return richTextBoxChanged; }
            set { richTextBoxChanged = value; }
        }

        /// <summary>
        /// Colour index 0 gives black and 1 gives red; any other value changes the text but leaves
        /// the previous colour.
        /// </summary>
        public void ChangeStatusText(string messageLabel, int colourIndex)
        {
            labelMessages.Content = messageLabel;
            if (colourIndex == 0)
            {
                labelMessages.Foreground = Brushes.Black;
            }
            if (colourIndex == 1)
            {
                labelMessages.Foreground = Brushes.Red;
            }
        }
    }
}
