/*
 * Holds a test outcome: its result type, message and license-regime flag.
 */
namespace Obnevio.WebAccess
{
    internal class TestResult
    {
        public ResultType ResultType { get; set; }     
        public string Message { get; set; }
        public bool IsClassicLicenseRegime { get; set; }
    }
}
