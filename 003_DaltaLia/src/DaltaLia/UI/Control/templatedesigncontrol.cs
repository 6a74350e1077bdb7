using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Windows;
using DaltaLia.Database.Utils;
using DaltaLia.Rest;
using DaltaLia.UI.ExcelForm;

namespace DaltaLia.UI.Control
{
  public class TemplateDesignControl : System.Windows.Forms.UserControl
  {
    private System.Windows.Forms.RichTextBox templateTextBox;
    private P1Template template, originalTemplate;
    private bool templateSaved = false;
    private string descrip = "New P1Template";
    public static string DEFAULT_DESCRIPTION = "New P1Template";

    private System.ComponentModel.Container components = null;
    private Form baseWindow=null;

    public TemplateDesignControl()
    {
     
      InitializeComponent();
    }

    public Form ParentWindow
    {
      get
      {
        return this.baseWindow;
      }
      set
      {
        this.baseWindow = value;
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.templateTextBox = new System.Windows.Forms.RichTextBox();
      this.SuspendLayout();
      // 
      // templateTextBox
      // 
      this.templateTextBox.BackColor = System.Drawing.Color.White;
      this.templateTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.templateTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
      this.templateTextBox.Font = new System.Drawing.Font("Tahoma", 9.0F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.templateTextBox.Location = new System.Drawing.Point(4, 4);
      this.templateTextBox.Name = "templateTextBox";
      this.templateTextBox.Size = new System.Drawing.Size(473, 249);
      this.templateTextBox.TabIndex = 6;
      this.templateTextBox.Text = "";
      // 
      // TemplateDesignControl
      // 
      this.BackColor = System.Drawing.Color.Transparent;
      this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.Controls.Add(this.templateTextBox);
      this.Margin = new System.Windows.Forms.Padding(3, 10, 3, 3);
      this.Name = "TemplateDesignControl";
      this.Padding = new System.Windows.Forms.Padding(4);
      this.Size = new System.Drawing.Size(481, 257);
      this.ResumeLayout(false);

    }

    /// <summary>
    /// Shows the template text and marks each "[unspecified]" placeholder bold and blue. Null or
    /// empty text leaves the box empty.
    /// </summary>
    public void initDesignView(P1Template template)
    {
      try
      {
        templateTextBox.Clear();

        string templateText = template.Text;
        if (templateText == null || templateText.Length < 1)
          return;
        // The trailing space makes sure text remains after a placeholder at the end, so the
        // regular style reset has something to select.
        templateTextBox.Text = templateText + " ";

        int startIndex = 0;
        string searchText = "[unspecified]";

        while (startIndex > -1)
        {
          // The search starts one character past the previous match, so it finds the next one. A
          // placeholder at index 0 is never found.
          startIndex = templateTextBox.Find(searchText, 1 + startIndex, RichTextBoxFinds.MatchCase);
          if (startIndex == -1)
            return;

          // The second argument of Select is a length, so this selects from the match to about
          // twice its start index, and the next step restyles the rest.
          templateTextBox.Select(startIndex, startIndex + searchText.Length);

          templateTextBox.SelectionFont = new System.Drawing.Font("Tahoma", 9, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
          templateTextBox.SelectionColor = System.Drawing.Color.Blue;

          int selectionStartIndex = startIndex + searchText.Length;
          int length = templateTextBox.Text.Length - selectionStartIndex;

          templateTextBox.Select(selectionStartIndex, length);

          templateTextBox.SelectionFont = new System.Drawing.Font("Tahoma", 9, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
          templateTextBox.SelectionColor = System.Drawing.Color.Black;
        }
      }
      finally
      {
        // Clears the selection, which also runs on the early returns.
        templateTextBox.Select(0, 0);
      }
    }


    /// <summary>
    /// Inserts a styled placeholder at the caret. The empty insert afterwards sets regular black
    /// style for the text typed next.
    /// </summary>
    public void addField()
    {
      templateTextBox.SelectionFont = new System.Drawing.Font("Tahoma", 9, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      templateTextBox.SelectionColor = System.Drawing.Color.Blue;
      templateTextBox.SelectedText = "[unspecified]";

      templateTextBox.SelectionFont = new System.Drawing.Font("Tahoma", 9, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      templateTextBox.SelectionColor = System.Drawing.Color.Black;
      templateTextBox.SelectedText = "";
    }

    public void createNewTemplate()
    {
      this.Template = new P1Template();
      this.clearScreen();
    }

    /// <summary>
    /// A saved template, where RowID &gt; 0, is reset to its stored name and text. An unsaved one
    /// is replaced by a new empty template.
    /// </summary>
    public void clearScreen()
    {
      if (Template.RowID > 0)
      {
        if (originalTemplate != null)
        {
          template.Name = originalTemplate.Name;
          template.Text = originalTemplate.Text;
        }

        initDesignView(template);
        
      }
      else
      {
        this.Template = new P1Template();
        templateTextBox.Clear();
        descrip = DEFAULT_DESCRIPTION;
      }


      this.templateSaved = false;
    }


    public string getTemplateText()
    {
      return templateTextBox.Text;
    }

    public bool isSaved()
    {
      return templateSaved;
    }

    public void setSaved(bool saved)
    {
      templateSaved = saved;
    }

    public string getTemplateDescription()
    {
      return descrip;
    }

    public void setTemplateDescription(string description)
    {
      this.descrip = description;
    }
    private P1ConnectDB.Database.Rest.DBRestService RestService
    {
      get
      {
        return P1AccountUtil.RestService;
      }
    }
    
    public void deleteTemplate()
    {
      ExcelAddin.Rest.Entity.Status status = this.RestService.deleteTemplate(template);
      // Status values starting with 5 or 4 count as failures; any other value counts as deleted.
      if (("" + status.Value).StartsWith("5"))
      {
        System.Windows.Forms.MessageBox.Show(this, "Template can not be deleted.", "Template delete error");
      }
      else if (("" + status.Value).StartsWith("4"))
      {
        System.Windows.Forms.MessageBox.Show(this, "The template could not be deleted at this time.", "Template delete error");
      }
      else
      {
        Template.RowID = -1;
        clearScreen();
      }

    }

    public void saveTemplate()
    {
      
      DaltaLia.UI.ExcelForm.TemplateSaveAsForm saveAsForm = new DaltaLia.UI.ExcelForm.TemplateSaveAsForm(Template);
      saveAsForm.ShowDialog(this);
      // A RowID of zero or more after the dialog counts as saved, so the template list is
      // reloaded.
      if (Template.RowID >= 0)
      {
        this.refreshTemplates();
      }
      if (this.ParentWindow is TemplateForm)
      {
        TemplateForm templateForm = this.ParentWindow as TemplateForm;
        templateForm.TemplateViewMode = TemplateForm.DisplayMode.Apply;
      }
    }

    /// <summary>
    /// Every read copies the current editor text into the template, so callers get unsaved edits.
    /// </summary>
    public P1Template Template
    {
      get
      {
        if (template == null)
        {
          template = new P1Template();
          originalTemplate = template.clone();
        }
        
        template.Text = this.getTemplateText();
        return template;
      }
      set
      {
        template = value;
        if (template == null)
        {
          template = new P1Template();
        }
        // Keeps a clone so clearScreen can restore the name and text to their state when the
        // template was set.
        originalTemplate = template.clone();

        initDesignView(template);
      }
    }

    #endregion

    public void refreshTemplates()
    {
      // Clears the shared collection before fetching, so templates are not duplicated.
      this.TemplateCollection.Clear();
      P1QueryHelper.CurrentInstance.FetchTemplates();
    }
    public System.Collections.ObjectModel.ObservableCollection<P1Template> TemplateCollection
    {
      get
      {
        if (!P1QueryHelper.CurrentInstance.HasTemplates)
        {
          P1QueryHelper.CurrentInstance.FetchTemplates();
        }

        return P1QueryHelper.CurrentInstance.TemplateCollection;
      }
    }
  }
}
