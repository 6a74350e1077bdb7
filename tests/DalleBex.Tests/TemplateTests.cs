using System.Linq;
using System.Windows.Forms;
using DalleBex.Utils;
using DaltaLia.UI.Control;
using DaltaLia.UI.ExcelForm;
using Drarodor.Rest.Entity;
using Xunit;

namespace DalleBex.Tests
{
    public class TemplateTests
    {
        public TemplateTests()
        {
            TestHost.Reset();
            TestHost.SignIn();
        }

        private static void Name(Form dialog, string name)
        {
            // Single throws unless the dialog holds exactly one nameTextBox, searching nested
            // controls too.
            dialog.Controls.Find("nameTextBox", true).Single().Text = name;
        }

        private static string[] Descriptions()
        {
            ServiceUtil.CurrentServiceUtilInstance.QueryHelper.FetchTemplates();
            return ServiceUtil.CurrentServiceUtilInstance.QueryHelper.TemplateCollection.Select(t => t.description).ToArray();
        }

        /// <summary>
        /// TemplateDesignControl.saveTemplate names the WPF-hosting forms, which Mono can't load, so
        /// the dialog it opens is driven here directly; deleting goes through the control.
        /// </summary>
        [Fact]
        public void TemplatesAreSavedRenamedAndDeleted()
        {
            using (TestHost.StartGateway())
            using (Form form = new Form())
            {
                Template template = new Template { text = "Hi <input/>" };
                TestHost.Answer("Save", dialog => Name(dialog, "Greeting"));
                new TemplateSaveAsForm(template).ShowDialog(form);
                // The gateway assigns the new template an id above zero, and the dialog writes it
                // and the name back into the template.
                Assert.True(template.id > 0);
                Assert.Equal("Greeting", template.description);
                ServiceUtil.CurrentServiceUtilInstance.QueryHelper.FetchTemplates();
                Assert.Contains(ServiceUtil.CurrentServiceUtilInstance.QueryHelper.TemplateCollection, t => t.id == template.id && t.description == "Greeting" && t.text == "Hi <input/>");

                TestHost.Answer("Save", dialog => Name(dialog, "Welcome"));
                // Passing the current description opens the dialog on the saved template. Greeting
                // is then replaced by Welcome rather than added, next to the gateway's two
                // templates.
                new TemplateSaveAsForm(template, template.description).ShowDialog(form);
                Assert.Equal(new[] { "Reminder", "Thanks", "Welcome" }, Descriptions());

                TemplateDesignControl design = new TemplateDesignControl();
                design.ParentWindow = form;
                form.Controls.Add(design);
                // The control gets a copy, so deleting leaves the test's own template and its id
                // unchanged.
                design.Template = template.clone();
                // OK confirms the delete prompt.
                TestHost.Answer("OK");
                design.deleteTemplate();
                Assert.Equal(new[] { "Reminder", "Thanks" }, Descriptions());
                // After a delete the control's template no longer carries the deleted id.
                Assert.NotEqual(template.id, design.Template.id);

                // The gateway refuses to delete what is gone, and the control keeps the template.
                design.Template = template.clone();
                TestHost.Answer("OK");
                design.deleteTemplate();
                Assert.Equal(template.id, design.Template.id);
            }
        }

        [Fact]
        public void EmptyNameIsRefusedAndCancelSavesNothing()
        {
            using (TestHost.StartGateway())
            {
                Template template = new Template { text = "Hi" };
                bool refused = false;
                using (TemplateSaveAsForm dialog = new TemplateSaveAsForm(template, ""))
                {
                    // The refusal keeps the dialog open, so Cancel is still there to press.
                    TestHost.Answer("Save", saving => TestHost.Answer("OK", message => TestHost.Answer("Cancel", stillOpen => refused = stillOpen == dialog)));
                    dialog.ShowDialog();
                }
                Assert.True(refused);
                // Nothing was saved, so the id stays 0 and the gateway still lists its two
                // templates.
                Assert.Equal(0, template.id);
                Assert.Equal(new[] { "Reminder", "Thanks" }, Descriptions());
            }
        }
    }
}
