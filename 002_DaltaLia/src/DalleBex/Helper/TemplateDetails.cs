/*
 * Holds one process-wide template ID that any code can read or overwrite.
 */
namespace DalleBex.Helper
{
    public static class TemplateDetails
    {
        public static int templateID { get; set; }
    }
}
