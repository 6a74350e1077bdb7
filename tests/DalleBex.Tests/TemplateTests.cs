using System.Linq;
using System.Windows.Forms;
using DalleBex.Utils;
using DaltaLia.UI.Control;
using DaltaLia.UI.ExcelForm;
using Drarodor.Rest.Entity;
using Gateway;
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
            dialog.Controls.Find("nameTextBox", true).Single().Text = name;
        }

        [Fact]
        public void DesignControlSavesRenamesAndDeletes()
        {
            using (GatewayServer gateway = TestHost.StartGateway())
            using (Form form = new Form())
            {
                TemplateDesignControl design = new TemplateDesignControl();
                design.ParentWindow = form;
                form.Controls.Add(design);
                design.Template = new Template { text = "Hi <input/>" };

                TestHost.Answer("Save", dialog => Name(dialog, "Greeting"));
                design.saveTemplate();
                Template saved = design.Template;
                Assert.True(saved.id > 0);
                Assert.Contains(ServiceUtil.CurrentServiceUtilInstance.QueryHelper.TemplateCollection, t => t.id == saved.id && t.description == "Greeting" && t.text.TrimEnd() == "Hi <input/>");

                TestHost.Answer("Save", dialog => Name(dialog, "Welcome"));
                design.saveTemplate("Greeting");
                Assert.Equal("Welcome", gateway.TemplatesOf("alice").Single(t => t.Id == saved.id).Description);
                Assert.Equal(3, gateway.TemplatesOf("alice").Count);

                Template deleted = saved.clone();
                TestHost.Answer("OK");
                design.deleteTemplate();
                Assert.DoesNotContain(gateway.TemplatesOf("alice"), t => t.Id == saved.id);
                Assert.Equal(-1, design.Template.id);

                // The gateway refuses to delete what is gone.
                design.Template = deleted;
                TestHost.Answer("OK");
                design.deleteTemplate();
                Assert.Equal(saved.id, design.Template.id);
            }
        }

        [Fact]
        public void EmptyNameIsRefusedAndCancelSavesNothing()
        {
            using (GatewayServer gateway = TestHost.StartGateway())
            {
                Template template = new Template { text = "Hi" };
                using (TemplateSaveAsForm dialog = new TemplateSaveAsForm(template, ""))
                {
                    TestHost.Answer("Save", saving => TestHost.Answer("OK", refused => TestHost.Answer("Cancel")));
                    Assert.Equal(DialogResult.Cancel, dialog.ShowDialog());
                }
                Assert.Equal(0, template.id);
                Assert.Equal(2, gateway.TemplatesOf("alice").Count);
            }
        }
    }
}
