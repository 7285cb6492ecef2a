/*
 * A mutable holder for one piece of terminal data, with flags for errors, input requests and
 * restores.
 */
namespace Core.Mobile.Models
{
    public class TerminalLiveDataModel
    {
        public string Data { get; set; }
        public bool IsError { get; set; }
        /// <summary>
        /// Starts at -1 rather than 0 unless a caller sets it.
        /// </summary>
        public int ReadonlySection { get; set; } = -1;
        public bool AskForInput { get; set; }
        public bool IsRestore { get; set; }
    }
}
