/*
 * A WPF control lets the user pick a message template and shows its text in a rich text box, where
 * each <input/>, <date/>, <time/> or [unspecified] tag becomes a blue "<unspecified ...>" field.
 * It then fills those fields and a "TO" box with cell addresses picked in Excel. initiateService
 * clears the shared TemplateItemDictonary, hooks the Excel selection listener and fills the combo;
 * choosing a template runs populateTemplate, which rebuilds the document, pads angle brackets,
 * replaces tags and colours them. Each Excel selection goes through setRange, which stores the
 * address, rewrites the active field's text and moves on through NextMergeField. Fields are found
 * by character offsets and by their blue foreground, corrected by counters (globalIterator, loop,
 * globalLen) that setRange, NextMergeField, highlightText and CorrectOffset all read and change.
 * validateRangeEntered later rebuilds the dictionary from the text as it stands.
 */
using DalleBex;
using DalleBex.Helper;
using DalleBex.Utils;
using DaltaLia.Helper;
using DaltaLia.UI.ExcelForm;
using DaltaLia.UI.Utils;
using Drarodor.Rest.Entity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using WPFelements = System.Windows.Controls;
using documentsElements = System.Windows.Documents;

namespace DaltaLia.UI.Control
{
    /// <summary>
    /// Interaction logic for TemplateSelectControlWPF.xaml
    /// </summary>
    public partial class TemplateSelectControlWPF : WPFelements.UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Marks a merge field. Fields are recognised by comparing a foreground brush's ToString()
        /// with this exact "#AARRGGBB" string, so the colour applied in Colour and setRange must
        /// print back as this text.
        /// </summary>
        private const string Blue = "#FF0078D7";
        /// <summary>
        /// Backing value for AddressRange; templateCB_SelectionChanged resets it to empty when a
        /// later template is chosen.
        /// </summary>
        private string targetRangeStr = "";
        private Microsoft.Office.Interop.Excel.Range targetRange;
        private bool deliverAtChecked = false;
        private bool firstTime = true;
        /// <summary>
        /// When false, the next Excel selection that targets the TO box leaves toTB unchanged and
        /// sets this back to true. populateTemplate sets it to false whenever toTB already holds
        /// text, so one selection is skipped.
        /// </summary>
        private bool toCBWrite = true;
        /// <summary>
        /// Backing field for ActiveMergeField. Writing it directly, as templateCB_SelectionChanged
        /// does, skips the setter's unhighlighting of the previous field.
        /// </summary>
        private SelectedMergeField currentMergeFieldX;
        private System.Windows.Forms.Form baseWindow;
        /// <summary>
        /// Length of the last address written into a field by setRange, for example 5 for "A1:B3".
        /// NextMergeField and CorrectOffset use it to shift their search windows.
        /// </summary>
        private int globalLen;
        /// <summary>
        /// Length of the text highlightText last selected, minus the two angle brackets.
        /// </summary>
        private int globalLenPrev;
        private int globalFormulaSubtraction;
        private int globalRangei;
        /// <summary>
        /// Combo index whose template is cached in lastSelectedTemplate; -1 means nothing is cached
        /// yet. SelectedTemplate and SelectedTemplateSendWiz share it.
        /// </summary>
        private int lastSelectedIndex = -1;
        /// <summary>
        /// True while "No Template" is selected; textChanged then treats edits as user text instead
        /// of showing the read-only notice.
        /// </summary>
        private bool newText = false;
        private bool richTextBoxChanged = false;
        private int fieldCount = 0;
        /// <summary>
        /// Clone of the template at lastSelectedIndex, returned by both template getters.
        /// </summary>
        private Drarodor.Rest.Entity.Template lastSelectedTemplate;
        /// <summary>
        /// Number of NextMergeField calls since the last reset. It is added to stored field offsets
        /// when locating field text, because each rewritten field shifts the positions after it.
        /// </summary>
        private int globalIterator;
        /// <summary>
        /// 0 or 1. It is set to 1 when the active field moves on from the TO box, and is added to
        /// offsets together with globalIterator.
        /// </summary>
        private int loop;
        private int counter;

        public event PropertyChangedEventHandler PropertyChanged;

        public TemplateSelectControlWPF()
        {
            // deliverAt stays disabled until the delivery checkbox turns it on through
            // isDeliverAtChecked.
            InitializeComponent();
            deliverAt.IsEnabled = false;
            // Registered with handledEventsToo set to true, because RichTextBox handles mouse-down
            // itself and a normal handler would not see clicks inside the text.
            rtf1.AddHandler(MouseDownEvent, new System.Windows.Input.MouseButtonEventHandler(Button_MouseDown), true);
        }
        private void Button_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Only a read-only box, meaning a template is shown, treats a click as picking a
            // field. With "No Template" the box is editable and clicks just place the caret.
            if (rtf1.IsReadOnly)
            {
                OnEntered(sender, e);
            }
        }

        #region user push templates
        // Following methods are used to manipulate the changes made in the TemplateFormWPF1
        public string EditRichTextBox(Boolean edit)
        {
            // Returns the plain text as it was before the switch so the caller can restore it with
            // Cancel. Only text is captured, so colours are rebuilt by RecolourUnspecified on the
            // way back.
            rtf1.SelectAll();
            string oldRTF = rtf1.Selection.Text;
            if (edit)
            {
                rtf1.IsReadOnly = false;
                //change background color to white
                rtf1.Background = Brushes.White;
                Background = Brushes.LightGray;

                //Move caret to end of existing text
                System.Windows.Documents.TextPointer t2 = rtf1.CaretPosition;
                // DocumentEnd sits past the last paragraph, so the caret lands after all existing
                // text and typing appends.
                t2 = t2.DocumentEnd;
                rtf1.CaretPosition = t2;

                //Focuse on the RichTextBox and extend the size
                System.Windows.Input.Keyboard.Focus(rtf1);
                rtf1.Height = 300;
            }
            else
            {
                rtf1.IsReadOnly = true;
                rtf1.Background = Brushes.WhiteSmoke;
                Background = Brushes.White;
                // Leaving edit mode turns any tags typed by the user into coloured fields.
                RecolourUnspecified();
                
            }
            return oldRTF;
        }
        public void Cancel(string cancelRtf1)
        {
            // Restores the plain text from EditRichTextBox and recolours fields, because setting
            // Selection.Text drops the earlier formatting.
            rtf1.SelectAll();
            rtf1.Selection.Text = cancelRtf1;
            RecolourUnspecified();
        }

        public void Clear()
        {
            // Empties the text without recolouring. An empty box is later refilled from the
            // template by InitText if a field lookup runs.
            rtf1.SelectAll();
            rtf1.Selection.Text = "";
        }

        public void ReplaceRichTextBoxText(string newText)
        {
            // Sets the whole text and rebuilds the field colours so new tags become clickable
            // fields.
            rtf1.SelectAll();
            rtf1.Selection.Text = newText;
            RecolourUnspecified();
        }
        private void Replace(string original, string tag)
        {
            // Rewrites every occurrence of original into a visible marker: "<date/>" becomes
            // "<unspecified date>", and "[unspecified]" becomes "<unspecified input>" whatever tag
            // is. Each pass searches from the end of the previous match. When FindTextInRange
            // returns null, setting Text on it throws and the empty catch ends the method. The
            // local firstTime is separate from the field with the same name.
            try
            {
                bool firstTime = true;
                TextRange currentSearch = null;
                TextRange foundRange = null;
                rtf1.SelectAll();
                // All text is reset to black first, so only markers coloured afterwards by Colour
                // count as fields.
                rtf1.Selection.ApplyPropertyValue(TextElement.ForegroundProperty, Brushes.Black);
                do
                {
                    if (firstTime)
                    {
                        currentSearch = new TextRange(rtf1.Document.ContentStart, rtf1.Document.ContentEnd);
                    }
                    else
                    {
                        currentSearch = new TextRange(foundRange.End, rtf1.Document.ContentEnd);
                    }
                    foundRange = FindTextInRange(currentSearch, original);
                    if (original.Equals("[unspecified]"))
                    {
                        foundRange.Text = "<unspecified input>";
                    }
                    else 
                    {
                        foundRange.Text = "<unspecified " + tag + ">";
                    }
                    firstTime = false;
                }
                while (foundRange != null);
            }
            catch (Exception)
            { }
        }
        private void AddSpace()
        {
            // Splits touching markers so each sits in its own word, for example "<unspecified
            // date><unspecified time>" becomes "<unspecified date> <unspecified time>". The loop
            // ends the same way as in Replace, through the exception thrown when no match is left.
            try
            {
                TextRange currentSearch = new TextRange(rtf1.Document.ContentStart, rtf1.Document.ContentEnd);
                TextRange foundRange = null;
                do
                {
                    foundRange = FindTextInRange(currentSearch, "><");
                    foundRange.Text = "> <";
                    currentSearch = new TextRange(foundRange.End, rtf1.Document.ContentEnd);
                }
                while (foundRange != null);
            }
            catch (Exception)
            { }
        }
        private TextRange Colour(TextRange foundRange, string tag)
        {
            // Finds the next "<unspecified tag>" after foundRange, or from the document start when
            // foundRange is null, and paints it Blue. When no marker is left, ApplyPropertyValue
            // on the null range throws and the method returns null, which stops FindRange.
            try
            {
                TextRange currentSearch = null;
                if (foundRange == null)
                {
                    currentSearch = new TextRange(rtf1.Document.ContentStart, rtf1.Document.ContentEnd);
                }
                else
                {
                    currentSearch = new TextRange(foundRange.End, rtf1.Document.ContentEnd);
                }
                foundRange = FindTextInRange(currentSearch, "<unspecified " + tag + ">");
                fieldCount++;
                foundRange.ApplyPropertyValue(TextElement.ForegroundProperty, (SolidColorBrush)new BrushConverter().ConvertFrom(Blue));
                return foundRange;
            }
            catch (Exception)
            {
                return null;
            }
        }
        private void RecolourUnspecified()
        {
            try
            {
                // Rebuilds field colouring from scratch: black everything, turn raw tags into
                // markers, split touching markers, then colour input, time and date markers in
                // that order. IsEnabled is restored on both the normal and the failing path,
                // because populateTemplate disables the box while rebuilding.
                rtf1.SelectAll();
                rtf1.Selection.ApplyPropertyValue(TextElement.ForegroundProperty, Brushes.Black);
                TextRange currentSearch = new TextRange(rtf1.Document.ContentStart, rtf1.Document.ContentEnd);

                try
                {
                    Replace("[unspecified]", "");
                    Replace("<time/>", "time");
                    Replace("<date/>", "date");
                    Replace("<input/>", "input");
                    AddSpace();
                }
                catch { }

                FindRange("input");

                FindRange("time");

                FindRange("date");
                rtf1.IsEnabled = true;
            }
            catch (Exception)
            { rtf1.IsEnabled = true; }
        }
        public void AddField()
        {
            // The inserted text is black, so it is not treated as a field until recolouring
            // matches it. The caret moves past it so typing continues after the inserted text.
            rtf1.Selection.Text = "<unspecified>";
            rtf1.Selection.ApplyPropertyValue(TextElement.ForegroundProperty, Brushes.Black);
            rtf1.CaretPosition = rtf1.Selection.End;
          
            Keyboard.Focus(rtf1);
        }

        public String GetRichTextBoxText()
        {
            // Selecting all and reading Selection.Text returns the plain text with paragraph
            // breaks. The selection is left covering the whole document.
            rtf1.SelectAll();
            return rtf1.Selection.Text;
        }

        public void initiateService(bool wizard)
        {
            // Wizard mode also removes the border thickness. After that, the order is: clear the
            // host's dictionary, attach the Excel listener, then fill the combo, which can trigger
            // populateTemplate.
            border.Background = Brushes.Transparent;
            if (wizard)
            {
                border.Background = Brushes.Transparent;
                border.BorderThickness = new Thickness(0, 0, 0, 0);

            }

            // Clears whatever dictionary the ParentWindow host exposes. Without a recognised host
            // this clears a throwaway dictionary.
            TemplateItemDictonary.Clear();

            loadListener();

            initTemplates();
            addCellListener();
        }

        private void addCellListener()
        {
            // ExcelHelper is null when no add-in instance exists, and then no Excel selections
            // reach this control. Removing before adding leaves a single registration when the
            // helper removes an existing handler.
            if (ExcelHelper != null)
            {
                ExcelHelper.removeSelectionChangeListener(OnCellSelection);
                ExcelHelper.addSelectionChangeListener(OnCellSelection);
            }
        }

        public void initTemplates()
        {
            try
            {
                // The current index is read before Items.Clear, which resets the selection, so the
                // same position can be reselected after the rebuild.
                int index = templateCB.SelectedIndex;
                templateCB.Items.Clear();
                // Index 0 is "No Template", and then come the descriptions that are not null, in
                // collection order. listedTemplate and SelectedTemplate depend on exactly this
                // layout.
                templateCB.Items.Add("No Template");
                foreach (Drarodor.Rest.Entity.Template templ in TemplateCollection)
                {
                    String templatename = templ.description;
                    if (templatename != null)
                    {
                        templateCB.Items.Add(templatename);
                    }
                }

                if (TemplateCollection.Count > 0)
                {
                    populateTemplate();
                }

                //Keep selected template when closing window
                if (index != -1)
                {
                    // Setting SelectedIndex raises templateCB_SelectionChanged, which repopulates
                    // the text box. For example, a previous index of 2 selects the second
                    // described template again.
                    templateCB.SelectedIndex = index;
                }
                else
                {
                    templateCB.SelectedIndex = 0;
                }
            }
            catch (Exception)
            { }
        }

        public void ChangeSelectedIndex(string templateTitle)
        {
            try
            {
                // An empty title selects "No Template" and editable mode; otherwise the combo item
                // whose text equals the description is selected. Any exception falls back to index
                // 0.
                if (templateTitle == "")
                {
                    templateCB.SelectedIndex = 0;
                    newText = true;
                }
                else
                {
                    templateCB.SelectedItem = templateTitle;
                    newText = false;
                }

            }
            catch
            {
                templateCB.SelectedIndex = 0;
            }
        }

        private void OnMouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            OnEntered(sender, e);
        }
        /*
         * When to field is entered
         * When the richtextbox is clicked
         */
        private void OnEntered(object sender, EventArgs e)
        {
            // A field with Position -1 is made active when the TO box is entered; setRange and
            // HasMoreMergeFields treat that as the TO target.
            if(sender == toTB)
            {
                SelectedMergeField currentMergeField = new SelectedMergeField();
                currentMergeField.Position = -1;
                ActiveMergeField = currentMergeField;
            }
            if (sender == rtf1)
            {
                System.Windows.Documents.TextSelection textSelected = rtf1.Selection;
                // Only a click inside blue text, which is a field, changes the active field;
                // clicks on plain text are ignored.
                if (rtf1.Selection.GetPropertyValue(TextElement.ForegroundProperty).ToString() == Blue)
                {
                    try
                    {
                        //Get the distance between the start and the first occurence of <
                        TextPointer t1 = rtf1.CaretPosition;
                        // s1 is the part of the clicked run before the caret, so its length is how
                        // far the caret sits past the run's start.
                        string s1 = t1.GetTextInRun(LogicalDirection.Backward);

                        //get the distance between the start and the first occurence of >
                        TextPointer t2 = t1.GetNextContextPosition(LogicalDirection.Forward);
                        // s2 is the whole run ending at the next context position, cut after its
                        // first '>', so its length is the field's length with brackets.
                        string s2 = t2.GetTextInRun(LogicalDirection.Backward);

                        //set the distance between the start and the end of the 
                        s2 = s2.Substring(0, s2.IndexOf('>') + 1);

                        //get the distance from the start to the clicked position
                        TextPointer contentStart = rtf1.Document.ContentStart;
                        TextPointer contentEnd = rtf1.CaretPosition;
                        TextRange tr = new TextRange(contentStart, contentEnd);
                        // Plain-text index where the clicked run starts. For example, with the
                        // caret five characters into a blue run "<unspecified date>" that begins
                        // at index 3, the text up to the caret has 8 characters, so searchStart =
                        // 3. s2 has 18 characters, so End = 1 + 3 + 18 - 2 = 20.
                        int searchStart = tr.Text.Length - s1.Length;
                        int searchEnd = searchStart + s2.Length - 2;
                        // The offsets computed here are raw text positions, so the running
                        // corrections are reset before the field is highlighted.
                        globalIterator = 0;
                        loop = 0;
                        InitText();

                        //Initiate the current active mergefield
                        SelectedMergeField newMergefield = new SelectedMergeField();
                        newMergefield.Start = searchStart;
                        newMergefield.End = 1 + searchEnd;

                        //find the position of that mergefield
                        int position = findMergePosition(newMergefield);
                        newMergefield.Position = position;

                        if (newMergefield == null)
                            return;

                        ActiveMergeField = newMergefield;
                    }
                    catch (Exception)
                    { }
                }
            }
        }

        /// <summary>
        /// Finds the position of the mergeField you have selected
        /// </summary>
        /// <param name="searchField"></param>
        /// <returns>the position</returns>
        private int findMergePosition(SelectedMergeField searchField)
        {
            // Counts blue '<' characters in document order and returns the zero-based count of the
            // one at searchField.Start. For example, with blue fields at indexes 3 and 25 and
            // Start 25, it returns 1. The scan leaves the selection on the last '<' it checked.
            int position = -1;
            int searchStart = 0;
            InitText();
            string s = new TextRange(rtf1.Document.ContentStart, rtf1.Document.ContentEnd).Text;

            while (searchStart != -1)
            {
                searchStart = s.IndexOf("<", searchStart + 1);
                if (searchStart != -1)
                {
                    //Declaration of variables
                    TextRange contentRange = new TextRange(rtf1.Document.ContentStart, rtf1.Document.ContentEnd);
                    // GetPositionAtOffset counts element boundaries as well as characters, so a
                    // plain-text index and a pointer offset can differ by the number of tags
                    // passed before that point.
                    TextPointer pointerStart = contentRange.Start.GetPositionAtOffset(searchStart, LogicalDirection.Forward);
                    TextPointer pointerEnd = contentRange.Start.GetPositionAtOffset(searchStart + 1, LogicalDirection.Backward);

                    //Select the string between poiner start and end
                    rtf1.Selection.Select(pointerStart, pointerEnd);

                    //If the selected string is blue
                    if (rtf1.Selection.GetPropertyValue(TextElement.ForegroundProperty).ToString() == Blue)
                    {
                        position++;
                        if (searchField.Start == searchStart)
                        {
                            searchField.Position = position;
                            return position;
                        }
                    }
                }
            }
            return -1;
        }

        /*
         * getters and setters
         */

        public ObservableCollection<Drarodor.Rest.Entity.Template> TemplateCollection
        {
            get
            {
                // Templates are fetched through QueryHelper only when it reports none loaded;
                // later reads return the same collection.
                if (!ServiceUtil.CurrentServiceUtilInstance.QueryHelper.HasTemplates)
                {
                    ServiceUtil.CurrentServiceUtilInstance.QueryHelper.FetchTemplates();
                }
                return ServiceUtil.CurrentServiceUtilInstance.QueryHelper.TemplateCollection;
            }
        }

        /// <summary>
        /// The template behind a combo entry: index 0 is "No Template", and the entries after it
        /// are the templates with a description, in collection order.
        /// </summary>
        private Drarodor.Rest.Entity.Template listedTemplate(int comboIndex)
        {
            // ElementAt throws ArgumentOutOfRangeException for an index past the last described
            // template. Each call filters and walks the collection again from the start.
            return TemplateCollection.Where(t => t.description != null).ElementAt(comboIndex - 1);
        }

        public Drarodor.Rest.Entity.Template SelectedTemplate
        {
            get
            {
                // Combo index 0 is "No Template", so index i maps to the i-th template with a
                // description.
                // With index 0 that lookup is out of range, so this getter needs a real template
                // selected.
                int templateIndex = templateCB.SelectedIndex;
                // The combo index is written to TemplateDetails.templateID so
                // SelectedTemplateSendWiz can resolve the same template without the combo.
                if (templateIndex != -1)
                {
                    TemplateDetails.templateID = templateIndex;
                }
                if (templateIndex < 0)
                    return null;

                // A clone is cached per index and reused until the index changes. If the cached
                // clone has id -1, it is cloned again from the collection.
                if (templateIndex != lastSelectedIndex)
                {
                    Drarodor.Rest.Entity.Template selectedTemplate = listedTemplate(templateIndex);
                    lastSelectedTemplate = selectedTemplate.clone();
                    lastSelectedIndex = templateIndex;
                }

                if (lastSelectedTemplate.id == -1)
                {
                    lastSelectedIndex = templateIndex;
                    Drarodor.Rest.Entity.Template selectedTemplate = listedTemplate(templateIndex);
                    lastSelectedTemplate = selectedTemplate.clone();
                }

                return lastSelectedTemplate;
            }

        }

        public Drarodor.Rest.Entity.Template SelectedTemplateSendWiz
        {
            get
            {
                // Same caching as SelectedTemplate, but the index comes from
                // TemplateDetails.templateID. Both getters share lastSelectedIndex and
                // lastSelectedTemplate, so each reuses the other's clone when the indexes match.
                int templateIndex = TemplateDetails.templateID;
                if (templateIndex < 0)
                    return null;

                if (templateIndex != lastSelectedIndex)
                {
                    Drarodor.Rest.Entity.Template selectedTemplate = listedTemplate(templateIndex);
                    lastSelectedTemplate = selectedTemplate.clone();
                    lastSelectedIndex = templateIndex;
                }

                if (lastSelectedTemplate.id == -1)
                {
                    lastSelectedIndex = templateIndex;
                    Drarodor.Rest.Entity.Template selectedTemplate = listedTemplate(templateIndex);
                    lastSelectedTemplate = selectedTemplate.clone();
                }

                return lastSelectedTemplate;
            }

        }

        public ObservableCollection<Drarodor.Rest.Entity.Msisdn> MsisdnList
        {
            get
            {
                // Same lazy fetch as TemplateCollection: FetchMsisdns runs only while HasMsisdns
                // is false.
                if (!ServiceUtil.CurrentServiceUtilInstance.QueryHelper.HasMsisdns)
                {
                    ServiceUtil.CurrentServiceUtilInstance.QueryHelper.FetchMsisdns();
                }
                return ServiceUtil.CurrentServiceUtilInstance.QueryHelper.MsisdnCollection;
            }
        }

        public int MsisdnSelectedIndex
        {
            get
            {
                // fromCB's index is assumed to match MsisdnList order.
                return fromCB.SelectedIndex;
            }
        }

        public Drarodor.Rest.Entity.Msisdn MsisdnSelected
        {
            get
            {
                // Needs an entry selected in fromCB; an index of -1 is outside the collection and
                // makes the indexer throw.
                return MsisdnList[MsisdnSelectedIndex];
            }
        }

        public String MessageText
        {
            get { return GetRichTextBoxText(); }
        }

        public string AddressRange
        {
#pragma warning disable S3776 // Cognitive Complexity of methods should not be too high
            get { return targetRangeStr; }
#pragma warning restore S3776 // Cognitive Complexity of methods should not be too high
            set
            {

                // Checks only that the first character is a letter and that the text after the
                // first ':' starts with a letter; without a colon, IndexOf returns -1 and the
                // whole string is checked. "A1:B1" passes on 'A' and "B1", while "1A:B1" fails.
                if (null != value && value != "" )
                {
                    // Make the regex check
                    if (System.Text.RegularExpressions.Regex.IsMatch(value.Substring(0, 1), "[A-Za-z]")
                    && System.Text.RegularExpressions.Regex.IsMatch(value.Substring(value.IndexOf(':') + 1), "^[A-Za-z]"))
                    {
                        targetRangeStr = value;
                        RaisePropertyChanged();
                    }
                    else
                    {
                        value = null;
                        System.Windows.MessageBox.Show("Error: The input is not a valid cell range.\n(Example: A1:B1)", "Invalid range exception", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                }

                // This runs after either branch: a valid value is stored again and announced a
                // second time, a rejected one is stored as null, and null or empty is stored
                // unchanged.
                targetRangeStr = value;
                RaisePropertyChanged();
            }
        }
    
        public P1AddinModule P1Addin
        {
            get
            {
                // Current add-in instance; it may be null, so callers go through ExcelHelper,
                // which passes null on.
                return P1AddinModule.CurrentInstance;
            }
        }

        public P1ExcelHelper ExcelHelper
        {
            get
            {
                if (P1Addin != null)
                    return P1Addin.ExcelHelper;
                else
                    return null;
            }
        }

        //Event handler for Excel cell selection
#pragma warning disable S3776 // Cognitive Complexity of methods should not be too high
        private void OnCellSelection(Microsoft.Office.Interop.Excel.Range Target)
        {
            // Registered with ExcelHelper as the selection-change callback; each Excel selection
            // goes straight to setRange.
            setRange(Target);
        }
#pragma warning restore S3776 // Cognitive Complexity of methods should not be too high

        //Set the range field
        private void setRange(Microsoft.Office.Interop.Excel.Range Target)
        {
            // Address is read in A1 style with "$" removed, for example "$A$1:$B$3" becomes
            // "A1:B3".
            targetRange = Target;
            String range = Target.get_Address(Type.Missing, Type.Missing, Microsoft.Office.Interop.Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing);
            range = range.Replace("$", "");

            // With no active field or with the TO field active, the address goes to the "TO" entry
            // and to toTB, unless toCBWrite asks to skip one write.
            if (this.ActiveMergeField == null || this.ActiveMergeField.isToField())
            {
                if (toCBWrite)
                {
                    if (!TemplateItemDictonary.ContainsKey("TO"))
                    {
                        TemplateItemDictonary.Add("TO", range);
                    }
                    else
                    {
                        TemplateItemDictonary["TO"] = range;
                    }
                    toTB.Text = range;
                }
                toCBWrite = true;

            }
            else
            {
                // Field values are keyed by the field's position as a string, so position 2 uses
                // key "2"; validateRangeEntered uses the same keys.
                if (!TemplateItemDictonary.ContainsKey(this.ActiveMergeField.Position + ""))
                {
                    TemplateItemDictonary.Add(this.ActiveMergeField.Position + "", range);
                }
                else
                {
                    TemplateItemDictonary[this.ActiveMergeField.Position + ""] = range;
                }
                InitText();
                TextPointer start = rtf1.Document.ContentStart;
                // Offsets are measured from the first text position, past the opening Paragraph
                // and Run tags.
                while (start.GetPointerContext(LogicalDirection.Forward) != TextPointerContext.Text)
                {
                    start = start.GetNextContextPosition(LogicalDirection.Forward);
                }

                // The stored field range is shifted by globalIterator and loop to allow for fields
                // already rewritten earlier in the text. If the end lies past the document, a
                // one-symbol range is used instead.
                TextPointer textStart = start.GetPositionAtOffset(this.ActiveMergeField.Start + globalIterator + loop);
                TextPointer textEnd = start.GetPositionAtOffset(this.ActiveMergeField.End + 3 + globalIterator + loop);
                if (textEnd == null)
                    textEnd = start.GetPositionAtOffset(this.ActiveMergeField.Start + globalIterator + loop + 1);
                rtf1.Selection.Select(textStart, textEnd);
                // CorrectOffset moves the selection until it starts with '<' and ends with '>',
                // and leaves the result in rtf1.Selection.
                CorrectOffset(rtf1.Selection.Text, (this.ActiveMergeField.Start + globalIterator + loop), (this.ActiveMergeField.End + 3 + globalIterator + loop));

                int actStart = rtf1.Selection.Text.IndexOf('<');
                int actEnd = 0;
                // If the corrected selection holds no '<', windows anchored at the field's Start
                // are tried, moving one symbol to the left per pass, until the selection's
                // foreground reads Blue.
                if (actStart == -1)
                {
                    rtf1.Selection.Select(textStart, textEnd);
                    object foreground2 = rtf1.Selection.GetPropertyValue(TextElement.ForegroundProperty);
                    int loops = 1;
                    while (foreground2.ToString() != Blue)
                    {
                        textStart = start.GetPositionAtOffset(ActiveMergeField.Start + 4 + 3 - loops);
                        textEnd = start.GetPositionAtOffset(this.ActiveMergeField.End + globalLen + 3 + 4 - loops + 1);
                        rtf1.Selection.Select(textStart, textEnd);
                        foreground2 = rtf1.Selection.GetPropertyValue(TextElement.ForegroundProperty);
                        loops++;
                    }
                }

                object foreground = rtf1.Selection.GetPropertyValue(TextElement.ForegroundProperty);
                int loop1 = 1;
                // If the selection is still not wholly blue, windows anchored at actStart are
                // tried, moving one symbol further right per pass, until it is.
                while (foreground.ToString() != Blue)
                {
                    textStart = start.GetPositionAtOffset(actStart + 4 + 3 + loop1);
                    textEnd = start.GetPositionAtOffset(actEnd + globalLen + 3 + 4 + loop1 + 1);
                    rtf1.Selection.Select(textStart, textEnd);
                    foreground = rtf1.Selection.GetPropertyValue(TextElement.ForegroundProperty);
                    loop1++;
                }

                // The marker, for example "<unspecified date>", is replaced by the bracketed
                // address, such as "<A1:B3>", and painted Blue so it still counts as a field.
                // globalLen becomes 5 and End becomes Start + 7.
                rtf1.Selection.Text = "<" + range + ">";
                this.globalRangei++;
                rtf1.Selection.ApplyPropertyValue(TextElement.ForegroundProperty, (SolidColorBrush)new BrushConverter().ConvertFrom(Blue));
                int len = range.Length + 2;
                this.globalLen = range.Length;
                this.ActiveMergeField.End = this.ActiveMergeField.Start + len;
            }
            try
            {
                // Moves on to the next field after each fill; if the lookup throws, no field stays
                // active.
                ActiveMergeField = NextMergeField;
            }
            catch
            {
                ActiveMergeField = null;
            }

            if (this.ActiveMergeField == null || this.ActiveMergeField.isToField())
            {
                // With no field left, or back on the TO field, focus returns to the TO box.
                toTB.Focus();
            }
        }
        
        //Get the count of fields of the selected template
        public int MergeFieldCount
        {
            get
            {
                // Counts the raw tags in the template text, for example 3 for "Meet <date/> at
                // <time/>, <input/>". SelectedTemplate throws when "No Template" is selected, so
                // callers catch that case.
                string RawText = SelectedTemplate.text;
                return DaltaLia.UI.Utils.TemplateUtil.CountStringOccurrences(RawText, "<input/>") + DaltaLia.UI.Utils.TemplateUtil.CountStringOccurrences(RawText, "<date/>") + DaltaLia.UI.Utils.TemplateUtil.CountStringOccurrences(RawText, "<time/>");
            }
        }

        public bool HasMoreMergeFields
        {
            get
            {
                // The next position is the active Position + 1. With no active field, or with the
                // TO field at -1, that is 0. For example, with 3 fields and position 2 active,
                // next is 3 and the result is false.
                int current = 0;
                if (this.ActiveMergeField != null)
                {
                    current = this.ActiveMergeField.Position;
                    current++;

                }

                if (current < MergeFieldCount)
                    return true;
                else
                    return false;
            }
        }

        public SelectedMergeField NextMergeField
        {
#pragma warning disable S3776 // Cognitive Complexity of methods should not be too high
            get
            {
                // Incremented on every read, even when no field remains, so each read shifts later
                // offset corrections.
                globalIterator++;
                SelectedMergeField mergefield = new SelectedMergeField();
                // When no field remains, the result is a new SelectedMergeField whose Start, End
                // and Position are never set, not null.
                if(HasMoreMergeFields)
                {

                    if (this.ActiveMergeField != null && ActiveMergeField.isToField())
                    {
                        // Coming from the TO box resets the corrections: globalIterator goes back
                        // to 0 and loop is set to 1.
                        globalIterator = 0;
                        loop = 1;
                    }

                    int searchStart = -1;
                    int searchCount = -1;
                    int startPos = 0;
                    int endPos = 0;
                    if (this.ActiveMergeField != null)
                    {
                        searchCount = this.ActiveMergeField.Position;
                        searchStart = this.ActiveMergeField.Start;
                    }

                    if(searchStart < 0)
                        searchStart = 0;

                    // count starts at the active position, so the first '<' found already exceeds
                    // it. The next '<' after the active field's Start is therefore chosen, and its
                    // Position is the active Position + 1, or 0 when starting from none or from
                    // TO.
                    int count = searchCount;

                    InitText();
                    string s = new TextRange(rtf1.Document.ContentStart, rtf1.Document.ContentEnd).Text;
                    while (searchStart != -1)
                    {
                        if (searchStart < globalLen)
                            s.IndexOf(">", 1 + searchStart);
                        else
                            s.IndexOf(">", searchStart - globalLen);

                        if (searchStart > 0)
                        {
                            s.IndexOf("<", searchStart + 1);
                            // After a field the window is the new '<' plus 8 symbols. From the
                            // document start it runs from '<' + 2 to the matching '>' + 2.
                            searchStart = s.IndexOf("<", 1 + searchStart);
                            startPos = searchStart;
                            endPos = searchStart + 8;
                          
                        }
                        else
                        {
                            searchStart = s.IndexOf("<", 1 + searchStart);
                            s.IndexOf("<", searchStart + 1);
                            startPos = searchStart + 2;
                            endPos = s.IndexOf(">", searchStart) + 2;
                        }

                        if (searchStart != -1)
                        {
                            count++;
                            if (count > searchCount)
                            {
                                TextPointer start = rtf1.Document.ContentStart;
                                while (start.GetPointerContext(LogicalDirection.Forward) != TextPointerContext.Text)
                                {
                                    start = start.GetNextContextPosition(LogicalDirection.Forward);
                                }

                                // Adds the correction for fields already passed. For example, on
                                // the first call after TO, globalIterator is 0 and loop is 1, so
                                // the offsets stay unchanged.
                                startPos = startPos + globalIterator - 1 + loop;
                                endPos = endPos + globalIterator - 1 + loop;
                                globalFormulaSubtraction = globalLenPrev - globalLen;
                                TextPointer textStart = start.GetPositionAtOffset(startPos);
                                TextPointer textEnd = start.GetPositionAtOffset(endPos + 5);
                                int testint = 5;
                                // If the end pointer lies past the document, the extra margin is
                                // reduced one symbol at a time until a pointer exists.
                                while (textEnd == null)
                                {
                                    textEnd = start.GetPositionAtOffset(endPos + testint);
                                    testint--;
                                }
                                rtf1.SelectAll();
                                rtf1.Selection.Select(textStart, textEnd);
                                // Once enough fields have been passed, the window is moved right
                                // one symbol at a time until its text starts with '<'. An empty
                                // selection throws on selected[0], which ends that search.
                                if(globalIterator > (4 - loop))
                                {
                                    string selected = rtf1.Selection.Text;

                                    try
                                    {
                                        while (selected[0].ToString() != "<")
                                        {
                                            startPos = startPos + 1;
                                            endPos = endPos + 1;
                                            textStart = start.GetPositionAtOffset(startPos);
                                            textEnd = start.GetPositionAtOffset(endPos + 5);
                                            rtf1.Selection.Select(textStart, textEnd);
                                            selected = rtf1.Selection.Text;
                                        }
                                    }
                                    catch
                                    {}
                                }
                                
                                globalFormulaSubtraction = endPos - startPos;

                                mergefield.Start = startPos;
                                mergefield.Position = count;
                                mergefield.End = endPos;
                                counter++;
                                break;
                            }
                        }
                    }
                }
                return mergefield;

            }
#pragma warning restore S3776 // Cognitive Complexity of methods should not be too high
        }
        
        private TextRange FindWordFromPosition(TextPointer position, string word)
        {
            while (position != null)
            {

                if (position.GetPointerContext(LogicalDirection.Forward) == TextPointerContext.Text)
                {
                    string textRun = position.GetTextInRun(LogicalDirection.Forward);
                    int indexInRun = textRun.IndexOf(word);
                    if (indexInRun >= 0)
                    {
                        TextPointer start = position.GetPositionAtOffset(indexInRun);
                        TextPointer end = start.GetPositionAtOffset(word.Length);
                        return new TextRange(start, end);
                    }

                }

                position = position.GetNextContextPosition(LogicalDirection.Forward);

            }
            return null;
        }

        /// <summary>
        /// Checks if the RichTextBox is empty, if so populates it with template
        /// </summary>
        private void InitText()
        {
            // An empty document still yields a line break as its text, so the Trim check treats a
            // box with only whitespace as empty and refills it from the selected template.
            string rtfText = new TextRange(rtf1.Document.ContentStart, rtf1.Document.ContentEnd).Text;
            if (rtf1 == null || rtfText == null || rtfText.Trim().Length < 1)
            {
                populateTemplate();
            }
        }
        /// <summary>
        /// Sets the template text based on the selected Template using the Template builder
        /// </summary>
#pragma warning disable S3776 // Cognitive Complexity of methods should not be too high
        public void populateTemplate()
        {
            try
            {
                // Clearing the active field first unhighlights it while its old offsets still
                // match the text. The box stays disabled until colouring finishes.
                ActiveMergeField = null;
                rtf1.IsEnabled = false;
                resetFields();
                int templateIndex = templateCB.SelectedIndex;
                string templateText;
                // Index 0 ("No Template") and -1 both produce an empty paragraph. Any other index
                // takes the matching described template's text, trimmed.
                if (templateIndex > 0)
                {
                    Drarodor.Rest.Entity.Template template = listedTemplate(templateIndex);
                    templateText = template.text.Trim();
                }
                else
                {
                    templateText = "";
                }
                // The template goes in as a single Run inside one Paragraph, so plain-text indexes
                // and run offsets line up before any colouring splits the run.
                rtf1.Document.Blocks.Add(new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run(templateText)));

                TextRange currentSearch = new TextRange(rtf1.Document.ContentStart, rtf1.Document.ContentEnd);

                try
                {
                    currentSearch = new TextRange(rtf1.Document.ContentStart, rtf1.Document.ContentEnd);
                    // Puts a space before each '<' that lacks one; a '>' there becomes "> <". The
                    // exception at the end of the scan stops the pass.
                    TextRange foundRange = FindTextInRangeOffset(currentSearch, "<", false);
                    do
                    {

                        if (foundRange.Text[0].ToString() != " ")
                        {
                            if (foundRange.Text[0].ToString().Equals(">"))
                            {
                                // When the character before '<' is '>', the two-character range
                                // "><" becomes "> <".
                                foundRange.Text = foundRange.Text[0].ToString() + " <";

                            }
                            else
                            {
                                // Any other character gets a space inserted before '<', for
                                // example "Hi<date/>" becomes "Hi <date/>".
                                foundRange.Text = foundRange.Text.Insert(foundRange.Text.IndexOf('<'), " ");
                            }
                        }
                        currentSearch = new TextRange(foundRange.End, rtf1.Document.ContentEnd);
                        foundRange = FindTextInRangeOffset(currentSearch, "<", false);
                    }
                    while (foundRange != null);
                }
                catch { }

                try
                {
                    currentSearch = new TextRange(rtf1.Document.ContentStart, rtf1.Document.ContentEnd);
                    // Second pass: each '>' directly followed by a non-space gets a space, for
                    // example "<date/>x" becomes "<date/> x". Here the two-character range starts
                    // at the '>'.
                    TextRange foundRange = FindTextInRangeOffset(currentSearch, ">", true);
                    do
                    {

                        if (foundRange.Text[1].ToString() != " ")
                        {
                            foundRange.Text = "> " + foundRange.Text[1].ToString();

                        }
                        currentSearch = new TextRange(foundRange.End, rtf1.Document.ContentEnd);
                        foundRange = FindTextInRangeOffset(currentSearch, ">", true);
                    }
                    while (foundRange != null);
                }
                catch
                { }
                currentSearch = new TextRange(rtf1.Document.ContentStart, rtf1.Document.ContentEnd);

                // The same marker and colour rebuild as in RecolourUnspecified, applied to the
                // freshly inserted text.
                Replace("[unspecified]", "");
                Replace("<time/>", "time");
                Replace("<date/>", "date");
                Replace("<input/>", "input");
                AddSpace();

                FindRange("input");
                FindRange("time");
                FindRange("date");
                rtf1.IsEnabled = true;
            }
            catch (Exception)
            { rtf1.IsEnabled = true; }

            // With an address already in toTB, the next Excel selection targeting TO is not
            // written there.
            if (toTB.Text != "")
            {
                toCBWrite = false;
            }
        }
#pragma warning restore S3776 // Cognitive Complexity of methods should not be too high

        private void FindRange(string tag)
        {
            // Colours every "<unspecified tag>" marker in order, each search starting after the
            // previous match, until Colour returns null.
            TextRange foundRange = null;
            foundRange = Colour(foundRange, tag);
            while (foundRange != null)
            {
                foundRange = Colour(foundRange, tag);
                fieldCount++;
            }
        }

        public TextRange FindTextInRange(TextRange searchRange, string searchText)
        {
            // The match is case-insensitive on the range's plain text, which includes line breaks
            // between paragraphs.
            int offset = searchRange.Text.IndexOf(searchText, StringComparison.OrdinalIgnoreCase);
            if (offset < 0)
            {
                return null;
            }
            // GetTextPositionAtOffset counts only characters inside runs, so plain-text line
            // breaks can push start too far. For example, a match in the second paragraph starts 2
            // symbols late because of "\r\n".
            TextPointer start = GetTextPositionAtOffset(searchRange.Start, offset);
            TextRange result = new TextRange(start, GetTextPositionAtOffset(start, searchText.Length));
            int i = 1;
            try
            {

                // Steps the start back one character at a time until the range text equals
                // searchText exactly. If stepping fails, the last range tried is returned.
                while (result.Text != searchText)
                {
                    start = GetTextPositionAtOffset(searchRange.Start, offset - i); //startOffest of the search range + the index of the searched string within the range
                    result = new TextRange(start, GetTextPositionAtOffset(start, searchText.Length));
                    i++;
                }
            }
            catch
            {}


            return result;
        }
#pragma warning disable S3776 // Cognitive Complexity of methods should not be too high
        public TextRange FindTextInRangeOffset(TextRange searchRange, string searchText, bool forward)
        {
            // Returns a two-character range: with forward true, the match and the character after
            // it; otherwise the character before it and the match. populateTemplate inspects that
            // neighbour to decide where to add spaces.
            int offset = searchRange.Text.IndexOf(searchText, StringComparison.OrdinalIgnoreCase);

            if (offset < 0)
            {
                return null;
            }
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
                // A failure to build the range makes the result null, which stops the padding
                // loops in populateTemplate.
                result = null;
            }
            return result;
        }
#pragma warning restore S3776 // Cognitive Complexity of methods should not be too high

        private TextPointer GetTextPositionAtOffset(TextPointer position, int characterCount)
        {
            // Walks text runs, subtracting each run's length, so only characters count and element
            // boundaries are skipped. For example, with paragraphs "ab" and "cd", an offset of 3
            // lands after 'c'. An offset past the end returns the last position reached.
            while (position != null)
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

                TextPointer nextContextPosition = position.GetNextContextPosition(LogicalDirection.Forward);
                if (nextContextPosition == null)
                    return position;

                position = nextContextPosition;

            }
            return position;
        }



        public void resetFields()
        {
            // Removes every block so populateTemplate does not append to the previous text.
            rtf1.Document.Blocks.Clear();

        }
        #endregion

        /// <summary>
        /// The data structure that stores the active(selected) merofield
        /// </summary>
        SelectedMergeField ActiveMergeField
        {
            get
            {

                // Setting this unhighlights the previous field and bolds the new one, or, for the
                // TO field, resets toTB's font. Both use the current globalIterator and loop, so
                // changes NextMergeField made just before apply to the old field as well.
                return currentMergeFieldX;
            }
            set
            {
                //find the last active mergefield
                SelectedMergeField lastActiveMergeField = currentMergeFieldX;

                //Change the global variable
                currentMergeFieldX = value;

                //Highlight the last active mergefield
                if (lastActiveMergeField == null)
                {
                    // With no previous field only toTB's font is reset, because there is no field
                    // range to restore.
                    toTB.FontFamily = new System.Windows.Media.FontFamily("Tahoma");
                }
                else if (lastActiveMergeField != null)
                {
                    if (lastActiveMergeField.isToField())
                    {
                        toTB.FontFamily = new System.Windows.Media.FontFamily("Tahoma");
                    }
                    else
                    {
                       highlightText(lastActiveMergeField.Start, lastActiveMergeField.End, false);
                    }
                }

                //Highlight the new active mergefield
                if (currentMergeFieldX != null)
                {
                    if (currentMergeFieldX.isToField())
                    {
                        toTB.FontFamily = new System.Windows.Media.FontFamily("Tahoma");
                    }
                    else
                    {
                        // Bolds the new field using its stored Start and End, passed through the
                        // same offset corrections as setRange.
                        highlightText(currentMergeFieldX.Start, currentMergeFieldX.End, true);
                    }
                }
            }
        }

        private void CorrectHighlight()
        {
            string[] split = rtf1.Selection.Text.Split(' ');
            foreach (string currentS in split)
            {
                rtf1.Selection.Text = currentS;
                if (rtf1.Selection.GetPropertyValue(TextElement.ForegroundProperty).ToString() == Blue)
                {
                    MessageBox.Show("This is the word in blue: " + currentS);
                }
            }
            rtf1.Selection.Text = "";
            foreach (string currentS in split)
            {
                rtf1.Selection.Text += currentS;
            }
        }
#pragma warning disable S3776 // Cognitive Complexity of methods should not be too high
        private void highlightText(int startIndex, int endIndex, bool highlight)
        {
            try
            {
                // The selection is placed by stored offsets plus globalIterator and loop,
                // corrected by CorrectOffset, then given weight and font. String values go through
                // the property's type converter. Any exception leaves the formatting unchanged.
                TextPointer start = rtf1.Document.ContentStart;
                while (start.GetPointerContext(LogicalDirection.Forward) != TextPointerContext.Text)
                {
                    start = start.GetNextContextPosition(LogicalDirection.Forward);
                }

                TextPointer textStart = start.GetPositionAtOffset(startIndex + globalIterator + loop);
                TextPointer textEnd = start.GetPositionAtOffset(endIndex + 3 + globalIterator + loop);
                if (textEnd == null)
                    textEnd = start.GetPositionAtOffset(startIndex + globalIterator + loop + 1);
                rtf1.Selection.Select(textStart, textEnd);
                CorrectOffset(rtf1.Selection.Text, (startIndex + globalIterator + loop), (endIndex + globalIterator + loop));
                // Records the highlighted field's length without brackets, for example 5 for
                // "<A1:B3>".
                globalLenPrev = rtf1.Selection.Text.Length - 2;
                if (highlight)
                {
                    rtf1.Selection.ApplyPropertyValue(TextElement.FontWeightProperty, "Bold");
                    rtf1.Selection.ApplyPropertyValue(TextElement.FontFamilyProperty, "Tahoma");
                }
                else
                {
                    rtf1.Selection.ApplyPropertyValue(TextElement.FontWeightProperty, "Regular");
                    rtf1.Selection.ApplyPropertyValue(TextElement.FontFamilyProperty, "Tahoma");
                }
                //Deselect
                textStart = start.GetPositionAtOffset(0);
                textEnd = start.GetPositionAtOffset(0);
                rtf1.Selection.Select(textStart, textEnd);
            }
            catch (Exception)
            { }
        }
#pragma warning restore S3776 // Cognitive Complexity of methods should not be too high

#pragma warning disable S3776 // Cognitive Complexity of methods should not be too high
        /// <summary>
        /// Moves rtf1's selection until it starts with '&lt;' and ends with '&gt;', and leaves the
        /// result there for the caller to read. It first shifts the window right while the first
        /// character is not '&lt;'. An empty selection throws, and the catch tries fixed fallback
        /// windows.
        /// </summary>
        private void CorrectOffset(string text, int index, int endindex)
        {
            TextPointer textStart;
            TextPointer textEnd;
            String testString = "";
            var start = rtf1.Document.ContentStart;
            int back = 1;
            int offset = 1;
            int length1 = 0;
            textStart = start.GetPositionAtOffset(0);
            try
            {
                while (text[0] != '<')
                {
                    textStart = start.GetPositionAtOffset(index + back);
                    textEnd = start.GetPositionAtOffset(endindex + back);
                    rtf1.Selection.Select(textStart, textEnd);
                    text = rtf1.Selection.Text;
                    back++;
                }


            }
            catch (Exception) //indexofbound exception thrown
            {
                // Fallback path: the end is pushed out by the shift already made, then the '<'
                // search and a shrinking of the end toward '>' are tried again.
                endindex = endindex + back - 1;
                try
                {
                    testString = text;
                    length1 = text.Length;
                    while (text[0] != '<') //when backsearching first element must contain <
                    {
                        textStart = start.GetPositionAtOffset(index + back);
                        textEnd = start.GetPositionAtOffset(endindex);
                        rtf1.Selection.Select(textStart, textEnd);
                        text = rtf1.Selection.Text;
                        back++;
                    }
                }
                catch { }

                while (testString[length1 - 1] != '>' && (endindex + offset) > index) //complete search back until bold complete 
                {
                    textStart = start.GetPositionAtOffset(index + back - 1);
                    textEnd = start.GetPositionAtOffset(endindex + offset - globalIterator);
                    rtf1.Selection.Select(textStart, textEnd);
                    testString = rtf1.Selection.Text;
                    length1 = testString.Length;
                    offset--;
                }
                try
                {
                    length1 = rtf1.Selection.Text.IndexOf('>');
                    // Fixed windows depend on the last address length and loop. For example,
                    // globalLen 5 with loop 0 selects from index - 2 to index + 20.
                    if (globalLen > 3)
                    {
                        textStart = start.GetPositionAtOffset(index - (globalLen / 2));
                        textEnd = start.GetPositionAtOffset(index + (globalLen * 4) - (loop * 5));
                    }
                    else if ( loop < 1)
                    {
                        textStart = start.GetPositionAtOffset(index - 3);
                        textEnd = start.GetPositionAtOffset(index + 12);
                    }
                    else
                    {
                        textStart = start.GetPositionAtOffset(index - 1);
                        textEnd = start.GetPositionAtOffset(index + 8 - (loop*length1));
                    }
                    rtf1.Selection.Select(textStart, textEnd);
                }
                catch (Exception)
                {
                    try
                    {
                        textStart = start.GetPositionAtOffset(index - (globalLen / 2));
                        textEnd = start.GetPositionAtOffset(index + (globalLen * 2) - (loop * 5));
                        rtf1.Selection.Select(textStart, textEnd);
                    }
                    catch
                    { }

                }
                return;
            }
            // Normal path: the end is pulled in one symbol per pass until the text ends with '>'.
            // If it reaches the start first, the end is pushed outward instead until a '>' closes
            // the selection.
            length1 = text.Length;
            try
            {
                testString = text;
                while (testString[length1 - 1] != '>' && (endindex + offset) > index)
                {
                    textStart = start.GetPositionAtOffset(index + back - 1);
                    textEnd = start.GetPositionAtOffset(endindex + back + offset);
                    rtf1.Selection.Select(textStart, textEnd);
                    testString = rtf1.Selection.Text;
                    length1 = testString.Length;
                    offset--;
                }
                if ((endindex + offset) <= index)
                {
                    length1 = text.Length;
                    while (text[length1 - 1] != '>')
                    {
                        textEnd = start.GetPositionAtOffset(endindex + back);
                        rtf1.Selection.Select(textStart, textEnd);
                        text = rtf1.Selection.Text;
                        length1 = text.Length;
                        back++;
                    }
                }
            }
            catch (Exception e)
            {
                
                // An index past the end of the text takes the first branch.
                if (e is IndexOutOfRangeException)
                {
                    length1 = text.Length;
                    while (text[length1 - 1] != '>')
                    {
                        textEnd = start.GetPositionAtOffset(endindex + back);
                        rtf1.Selection.Select(textStart, textEnd);
                        text = rtf1.Selection.Text;
                        length1 = text.Length;
                        back++;
                    }
                }
                else
                {
                    testString = text;
                    while (testString[length1 - 1] != '>' && (endindex + offset) > index)
                    {
                        textStart = start.GetPositionAtOffset(index + back - 1);
                        textEnd = start.GetPositionAtOffset(endindex + back + offset - globalIterator);
                        while (textEnd == null)
                        {
                            offset = offset - 1;
                            textEnd = start.GetPositionAtOffset(endindex + back + offset - globalIterator);
                        }
                        rtf1.Selection.Select(textStart, textEnd);
                        testString = rtf1.Selection.Text;
                        length1 = testString.Length;
                        offset--;
                    }
                }
            }
        }
#pragma warning restore S3776 // Cognitive Complexity of methods should not be too high
        /*
         * Event listener during page load - loads the Excel helper and adds an event handler is one not there
         */
        private void loadListener()
        {
            // Same remove-then-add registration as addCellListener, so calling both leaves one
            // handler when the helper removes an existing one.
            if (ExcelHelper != null)
            {
                ExcelHelper.removeSelectionChangeListener(OnCellSelection);
                ExcelHelper.addSelectionChangeListener(OnCellSelection);
            }

        }

        public void onUnloaded()
        {
            try
            {
                // Detaches from Excel so selections no longer reach this control. With no helper,
                // the NullReferenceException is caught and ignored.
                ExcelHelper.removeSelectionChangeListener(OnCellSelection);
            }
            catch (Exception)
            {
            }
        }


        protected void RaisePropertyChanged([CallerMemberName] string caller = "")
        {
            // CallerMemberName fills in the calling member's name, so a call from the AddressRange
            // setter announces "AddressRange".
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(caller));
        }

        private void onUnloaded(object sender, RoutedEventArgs e)
        {
            // Unloaded event handler; it detaches the Excel listener.
            onUnloaded();
        }
        public Boolean isDeliverAtChecked
        {
            get { return deliverAtChecked; }
            set {
                // The date-time picker is enabled exactly when the flag is set.
                deliverAt.IsEnabled = value ;
                deliverAtChecked = value;
            }
        }
        private void onDeliverAtUnChecked(object sender, RoutedEventArgs e)
        {
            isDeliverAtChecked = false;
        }

        private void onDeliverAtChecked(object sender, RoutedEventArgs e)
        {
            isDeliverAtChecked = true;
        }

        private string ConvertRichTextBoxContentsToString(RichTextBox rtb)
        {
            // Plain text of the whole document, with paragraph breaks; validateRangeEntered slices
            // field contents from it.
            TextRange textRange = new TextRange(
                rtb.Document.ContentStart,
                rtb.Document.ContentEnd
            );

            return textRange.Text;
        }

        /// <summary>
        /// This method corrects the fields from the "TO:" TPB and from the field from the RTB
        /// This method needs to be called for validating the entered "TO:" and for sending of the message
        /// But this method needs to be called ONLY when the sendbutton is pressed
        /// </summary>
        public void validateRangeEntered()
        {
            //correct the "TO" from the TextBox
            var range = toTB.Text;
            // The TO entry always takes toTB's current text, including text typed directly into
            // the box.
            if (TemplateItemDictonary.ContainsKey("TO"))
            {
                TemplateItemDictonary["TO"] = range;
            }
            else
            {
                TemplateItemDictonary.Add("TO", range);
            }
            //initiate all of the variables for the index searching
            int searchStart = 0;
            int searchCount = -1;
            int increment = 1;
            string s = ConvertRichTextBoxContentsToString(rtf1);

            //while the search did not reach the end of a document, iterate
            while (searchStart != -1)
            {
                //index of the opening for the first mergefield
                searchStart = s.IndexOf("<", 1 + searchStart);
                // Each '<' after index 0 whose next '>' exists is checked as a possible field.
                if (searchStart != -1)
                {
                    //index of the closing for the first mergefield
                    int tempEnd = s.IndexOf(">", searchStart);
                    // No '>' after this '<', so no field follows.
                    if (tempEnd == -1)
                    {
                        break;
                    }

                    //Static variable initiation
                    TextPointer start = rtf1.Document.ContentStart;
                    while (start.GetPointerContext(LogicalDirection.Forward) != TextPointerContext.Text)
                    {
                        start = start.GetNextContextPosition(LogicalDirection.Forward);
                    }

                    TextPointer textStart = start.GetPositionAtOffset(searchStart);
                    TextPointer textEnd = start.GetPositionAtOffset(tempEnd + 1);
                    // If the end lies past the document, it is moved back one symbol at a time
                    // until a pointer exists.
                    while (textEnd == null)
                    {
                        textEnd = start.GetPositionAtOffset(tempEnd + 1 - increment);
                        increment++;
                    }
                    rtf1.Selection.Select(textStart, textEnd);
                    // CorrectOffset aligns the selection on the field so its colour can be read;
                    // the value stored below comes from the plain text, not from the selection.
                    CorrectOffset(rtf1.Selection.Text, searchStart, tempEnd);

                    //Selection color is checked if Blue
                    if (rtf1.Selection.GetPropertyValue(TextElement.ForegroundProperty).ToString() == Blue)
                    {
                        // Blue ranges are numbered in document order from 0, matching the position
                        // keys setRange uses.
                        searchCount++;

                        //create new SelectedMergefield and add the start(search start) and count
                        SelectedMergeField tempMergeField = new SelectedMergeField();
                        tempMergeField.Start = searchStart;
                        tempMergeField.Position = searchCount;
                        // The second assignment wins, so Start is the character after '<'.
                        tempMergeField.Start = 1 + searchStart;
                        tempMergeField.End = tempEnd;

                        int len = tempMergeField.End - tempMergeField.Start;
                        var mergeFieldContent = s.Substring(tempMergeField.Start, len);
                        // The text between the brackets is stored under its ordinal, for example
                        // "Hi <A1:B3> at <unspecified time>" gives key "0" = "A1:B3". Fields still
                        // holding an unspecified marker are left out.
                        if (!mergeFieldContent.Contains("unspecified"))
                        {
                            if (TemplateItemDictonary.ContainsKey(searchCount + ""))
                            {
                                TemplateItemDictonary[searchCount + ""] = mergeFieldContent;
                            }
                            else
                            {
                                TemplateItemDictonary.Add(searchCount + "", mergeFieldContent);
                            }
                        }

                    }
                }
            }
        }

        public void clearScreen()
        {
            var test = MessageBox.Show("Clear screen for template apply!");
        }

        public System.Windows.Forms.Form ParentWindow
        {
            get
            {
                // The host form decides which dictionary TemplateItemDictonary returns.
                return this.baseWindow;
            }
            set
            {
                this.baseWindow = value;
            }
        }

        /// <summary>
        /// This is called by validateRangeEntered
        /// </summary>
        public Dictionary<string, string> TemplateItemDictonary
        {
            get
            {
                // Returns the host form's own dictionary, so writes here are visible to the form.
                // With no recognised host, a new empty dictionary is returned on each read and any
                // writes to it are lost.
                if (this.ParentWindow is TemplateFormWPF1)
                {
                    return (this.ParentWindow as TemplateFormWPF1).TemplateItemDictonary;
                }
                else if (this.ParentWindow is SendWizardForm)
                {
                    return (this.ParentWindow as SendWizardForm).TemplateItemDictonary;
                }
                else if (this.ParentWindow is TemplateForm)
                {
                    // TemplateForm hosts this control through the WinForms TemplateSelectControl.
                    return (this.ParentWindow as TemplateForm).TemplateItemDictonary;
                }
                else
                    return new Dictionary<string, string>();
            }
        }

        public Nullable<DateTime> DeliverAt
        {
            get
            {
                // Only an explicit false returns null; a checked or indeterminate box returns the
                // picker's value, which may itself be null.
                if (deliverAtdateTimePicker.IsChecked == false)
                    return null;

                DateTime? value = deliverAt.Value;
                return value;
            }
        }

        public bool RichTextBoxChanged
        {
            // Set by textChanged: true after edits in "No Template" mode, false otherwise.
            get { return richTextBoxChanged; }
            set { richTextBoxChanged = value; }
        }

        public int GetSelectedIndex()
        {
            return this.templateCB.SelectedIndex;
        }

        private void templateCB_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // "No Template" empties the text and allows typing; a real template empties it and
            // makes it read-only until populateTemplate refills it.
            if (templateCB.SelectedIndex == 0)
            {
                newText = true;
                rtf1.SelectAll();
                rtf1.Selection.Text = "";
                rtf1.IsReadOnly = false;
            }
            else
            {
                newText = false;
                rtf1.SelectAll();
                rtf1.Selection.Text = "";
                rtf1.IsReadOnly = true;
            }

            // The reset is skipped on the first selection, when the fields still hold their
            // initial values. currentMergeFieldX is cleared before the property so the setter has
            // no old field to unhighlight.
            if (!firstTime)
            {
                targetRangeStr = "";
                targetRange = null;
                currentMergeFieldX = null;
                ActiveMergeField = null;
                globalLen = 0;
                globalFormulaSubtraction = 0;
                globalRangei = 0;
                globalIterator = 0;
                loop = 0;
            }


            populateTemplate();

            if (firstTime)
            {
                firstTime = false;
            }

            // With an address already in toTB, the first field becomes active right away. Under
            // "No Template", SelectedTemplate throws and the catch leaves no field active.
            if (!toTB.Text.Equals(""))
            {
                try
                {
                    ActiveMergeField = NextMergeField;
                }
                catch
                {
                    ActiveMergeField = null;
                }
            }
        }

        private void textChanged(object sender, TextChangedEventArgs e)
        {
            // Changes made by populateTemplate also pass through here, so with a template selected
            // the notice appears and RichTextBoxChanged stays false.
            if (newText)
            {
                RichTextBoxChanged = true;
                labelMessages.Content = "";
            }
            else
            {
                labelMessages.Content = "Template cannot be edited";
                RichTextBoxChanged = false;
            }
        }
    }
}
