/*
 * Names the possible outcomes of an update check.
 */
namespace TormeBex.API
{
    public enum UpdateCheckResults
    {
        /// <summary>
        /// Values number from zero, so ConnectionProblem is the default value.
        /// </summary>
        ConnectionProblem,
        CheckError,
        ValidationError,
        ParseError,
        UpdateDoesNotExist,
        UpdateExist
    }
}
