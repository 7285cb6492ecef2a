/*
 * Checks the mobile core: access requests as the signed-in user sees them, and the PowerShell
 * remote console driven by its state machine. The Console helper follows a PowerShellSM and its
 * view model. It queues each data chunk and loading state and releases the Asked semaphore
 * whenever a chunk asks for input. Tests wait on Asked before they read text or answer, and Answer
 * sets the machine's InputValue and releases the current state. SignedInServer is a server data
 * source whose readiness and requests the test sets, so access-request filtering runs without
 * signing in to a server.
 */
using System.Collections.Concurrent;
using Core.Mobile.Android;
using Core.Mobile.Enums;
using Core.Mobile.StateMachines.PowerShellStateMachine;
using Core.Mobile.ViewModels;
using Daldevel.NetworkManagement.WinRM;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;

namespace Daldevel.Tests
{
    [Collection("Program")]
    public class MobileCoreTests
    {
        /// <summary>
        /// The one limit for every wait on a console in these tests.
        /// </summary>
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(20);

        private readonly ProgramFixture program;

        public MobileCoreTests(ProgramFixture program)
        {
            this.program = program;
        }

        [Fact]
        public void AccessRequestsAreTheUsersOwnAndApprovableOnesNewestFirst()
        {
            // Three of the four requests are the user's own; each request's day stands for it in
            // the assertions.
            var me = Guid.NewGuid();
            var server = new SignedInServer { ID = Guid.NewGuid(), Name = "Server" };
            server.Context.User.UserEntity = new UserEntity { ID = me };
            server.Requests = new[]
            {
                Request(me, AccessRequestStatus.Pending, 1),
                Request(Guid.NewGuid(), AccessRequestStatus.Pending, 3),
                Request(me, AccessRequestStatus.Approved, 2),
                Request(me, AccessRequestStatus.Pending, 4),
            };
            var previous = ConnectionManager.DataSource;
            var dataSources = OptionManager.OptionSensitive.DataSources;
            OptionManager.OptionSensitive.DataSources = dataSources.Append(server).ToArray();
            DataSourceManager.SelectDataSource(server.ID);
            try
            {
                // Reduces each result to days, so the order of the days shows the sort.
                int[] Days(AccessRequestStatus status) => ComplexDataButler.GetAccessRequestEntities(status).Select(r => r.RequestedDate.Day).ToArray();

                // For a plain user, pending means only their own pending requests, newest first
                // (days 4 and 1); the other user's day 3 and the approved day 2 are left out.
                Assert.Equal(new[] { 4, 1 }, Days(AccessRequestStatus.Pending));
                // None matches any status: all three of the user's own requests, newest first.
                Assert.Equal(new[] { 4, 2, 1 }, Days(AccessRequestStatus.None));

                // An administrator also sees the others' requests, which they may approve.
                server.Context.User.UserEntity.IsAdministrator = true;
                // The other user's pending day-3 request now sorts between the user's two.
                Assert.Equal(new[] { 4, 3, 1 }, Days(AccessRequestStatus.Pending));

                // A server not signed in shows none.
                server.Signed = false;
                // With the cache refreshed, the signed-out source yields an empty list.
                Assert.Empty(ComplexDataButler.GetAccessRequestEntities(AccessRequestStatus.None, refreshCache: true));
            }
            finally
            {
                OptionManager.OptionSensitive.DataSources = dataSources;
                ConnectionManager.DataSource = previous;
            }
        }

        [Fact]
        public void PowerShellConsoleConnectsAndRunsACommand()
        {
            // Starting the machine connects; the first input request means the prompt is ready.
            var console = new Console("localhost");
            Assert.True(console.Asked.Wait(Wait));
            // A successful connect reports load, done and success, in that order.
            Assert.Equal(new[] { LoadingState.OnLoad, LoadingState.OnDone, LoadingState.OnSuccess }, console.States);
            Assert.False(console.ViewModel.IsLoading);
            Assert.StartsWith("PS /", console.ViewModel.ConsoleText);

            ((AskForCommand)console.Machine.GetState()).RunCommand("echo hello", true);

            Assert.True(console.Asked.Wait(Wait));
            // The command's output follows the prompt on the same line and ends with a newline.
            Assert.EndsWith("> hello" + Environment.NewLine, console.ViewModel.ConsoleText);
        }

        [Fact]
        public void PowerShellPromptsAreAnsweredAndErrorsShown()
        {
            var console = new Console("localhost");
            Assert.True(console.Asked.Wait(Wait));
            // RunCommand runs on a worker so the test thread can answer the prompt's fields while
            // it is in progress.
            var run = Task.Run(() => ((AskForCommand)console.Machine.GetState()).RunCommand(
                "echo '#prompt|Login|Who are you?|tags:System.String[]|cred:System.Management.Automation.PSCredential|name'; "
                + "read t; read u; read p; read n; echo \"$n;$t;$u;$p\"; echo oops >&2", true));

            // A plain field after an array and a credential gets its answer too.
            foreach (var answer in new[] { "a", "b", string.Empty, "ann", "secret", "Ann" })
            {
                // Answers go in order: a, b and an empty line finish the array, then user name,
                // password and the plain field; each Answer first waits for the console to ask.
                console.Answer(answer);
            }

            Assert.True(console.Asked.Wait(Wait));
            run.Wait();
            var nl = Environment.NewLine;
            // Each field's label appears as it is asked, with array items numbered from 0,
            // including the empty one that ended the array.
            Assert.Contains($"Login{nl}Who are you?{nl}tags[0]: tags[1]: tags[2]: Username: Password: name: ", console.ViewModel.ConsoleText);
            // Standard output and standard error arrive as separate chunks told apart by IsError;
            // the array answer reaches the shell joined with commas.
            Assert.Contains(console.Chunks, c => !c.IsError && c.Data == "Ann;a,b;ann;secret" + nl);
            Assert.Contains(console.Chunks, c => c.IsError && c.Data == "oops" + nl);

            // An array alone is answered once with every item; an empty first line answers an empty array.
            run = Task.Run(() => ((AskForCommand)console.Machine.GetState()).RunCommand(
                "for i in 1 2; do echo '#prompt|L|M|tags:System.String[]'; read t; echo \"[$t]\"; done", true));
            // Two prompts: a, b and an empty line answer the first; a single empty line answers
            // the second with an empty array.
            foreach (var answer in new[] { "a", "b", string.Empty, string.Empty })
            {
                console.Answer(answer);
            }

            Assert.True(console.Asked.Wait(Wait));
            run.Wait();
            Assert.Contains(console.Chunks, c => c.Data == "[a,b]" + nl);
            Assert.Contains(console.Chunks, c => c.Data == "[]" + nl);

            // A prompt left unanswered and a command cancelled: the shell asks for the next command.
            run = Task.Run(() => ((AskForCommand)console.Machine.GetState()).RunCommand("echo '#prompt|Q|Name?|name'; read n; echo got", true));
            Assert.True(console.Asked.Wait(Wait));
            // Cancelling, clearing the input and releasing the state brings the machine back to
            // asking for a command.
            console.Machine.RunCommandState.CancelCommand();
            console.Machine.InputValue = null;
            console.Machine.GetState().Release();
            Assert.True(console.Asked.Wait(Wait));
            run.Wait();
            // The text ends at the unanswered field, so nothing the command would print after the
            // prompt appears.
            Assert.EndsWith($"Name?{nl}name: ", console.ViewModel.ConsoleText);
        }

        [Fact]
        public void PowerShellConsoleRestoresItsSessionOrShowsWhyItCannotConnect()
        {
            var console = new Console("localhost");
            Assert.True(console.Asked.Wait(Wait));
            string text = console.ViewModel.ConsoleText;

            // A new screen on the same session restores it: no new shell, the kept text, a new prompt.
            var shell = console.ViewModel.WinRmConnection.shell_id;
            console.States.Clear();
            // A second machine on the same view model, as a new screen would build.
            new PowerShellSM(console.ViewModel).StartStateMachine();
            Assert.True(console.Asked.Wait(Wait));
            Assert.Equal(shell, console.ViewModel.WinRmConnection.shell_id);
            // A restore reports load and done, but no success.
            Assert.Equal(new[] { LoadingState.OnLoad, LoadingState.OnDone }, console.States);
            Assert.Contains(console.Chunks, c => c.IsRestore && c.Data == text);
            // The restore chunk carries the kept text and is added again, so the console now holds
            // that text twice.
            Assert.Equal(text + text, console.ViewModel.ConsoleText);

            // A host that does not answer: connecting ends in an error after load and done, the
            // message names the host, and no text is shown.
            var unreachable = new Console("192.0.2.1");
            Assert.True(SpinWait.SpinUntil(() => unreachable.States.Count == 3, Wait));
            Assert.Equal(new[] { LoadingState.OnLoad, LoadingState.OnDone, LoadingState.OnError }, unreachable.States);
            Assert.Contains("192.0.2.1", unreachable.Message);
            Assert.Empty(unreachable.ViewModel.ConsoleText);
        }

        [Fact]
        public void OpeningAPowerShellEntryStartsItsConsoleAndClosingItEndsIt()
        {
            // Makes sure a local data source is selected before the entry is created and opened.
            TestHost.EnsureLocalDataSource();
            var entry = ConnectionManager.CreateConnectionInstance(ConnectionType.PowerShell, false);
            entry.Name = "Shell";
            entry.Host = "localhost";
            entry.HostUserName = "ann";
            entry.HostPassword = "secret";
            var session = ConnectionManager.OpenConnection(entry);

            PowerShellSM machine = null;
            // The program keeps a console machine for each open session; the test waits until this
            // session's machine is registered, then follows it.
            Assert.True(SpinWait.SpinUntil(() => program.Application.Consoles.TryGetValue(session, out machine), Wait));
            var console = new Console(machine);
            // The entry's host, user name and password reach the WinRM connection.
            Assert.Equal(("localhost", "ann", "secret"), (console.ViewModel.WinRmConnection.Host, console.ViewModel.WinRmConnection.UserName, console.ViewModel.WinRmConnection.Password));
            Assert.True(SpinWait.SpinUntil(() => machine.GetState() is AskForCommand, Wait));
            ((AskForCommand)machine.GetState()).RunCommand("echo one", true);
            Assert.EndsWith("> one" + Environment.NewLine, console.ViewModel.ConsoleText);
            // Drains any count left on the semaphore by earlier prompts, so the next wait matches
            // the next prompt.
            while (console.Asked.Wait(0))
            {
            }

            var run = Task.Run(() => ((AskForCommand)machine.GetState()).RunCommand(
                "echo '#prompt|Hosts|Which hosts?|hosts:System.String[]|owner'; read h; read o; echo \"$h;$o\"", true));
            // a, b and an empty line answer the array; the last answer fills the owner field.
            foreach (var answer in new[] { "a", "b", string.Empty, "ann" })
            {
                console.Answer(answer);
            }

            Assert.True(console.Asked.Wait(Wait));
            run.Wait();
            Assert.Contains(console.Chunks, c => c.Data == "a,b;ann" + Environment.NewLine);

            // Closing the entry disconnects the console, leaves the machine in its Error state and
            // removes the session from the program's consoles.
            ConnectionManager.CloseConnection(entry);
            Assert.True(SpinWait.SpinUntil(() => console.States.LastOrDefault() == LoadingState.OnDisconnect, Wait));
            Assert.IsType<Error>(machine.GetState());
            Assert.False(program.Application.Consoles.ContainsKey(session));
        }

        private static AccessRequestEntity Request(Guid user, AccessRequestStatus status, int day)
        {
            // Only user, status and day vary, so the assertions can tell each request apart by its
            // day.
            return new AccessRequestEntity { ID = Guid.NewGuid(), RequestedUserID = user.ToString(), Status = status, RequestedDate = new DateTime(2026, 1, day) };
        }

        /// <summary>
        /// The console screen's part: starts the state machine over a view model and follows it.
        /// </summary>
        private sealed class Console
        {
            /// <summary>
            /// The chained constructor attaches the handlers before this one starts the machine, so
            /// the first states and prompts are not missed.
            /// </summary>
            public Console(string host) : this(new PowerShellSM(new PowerShellRemoteConsoleSessionViewModel(new WinRMConnection(host))))
            {
                Machine.StartStateMachine();
            }

            /// <summary>
            /// Follows a console the program started.
            /// </summary>
            public Console(PowerShellSM machine)
            {
                Machine = machine;
                ViewModel = (PowerShellRemoteConsoleSessionViewModel)machine.PowerShellRemoteConsoleSessionViewModel;
                // The handlers may run on other threads, hence the concurrent queues and the
                // semaphore.
                ViewModel.DataReceived += (_, chunk) =>
                {
                    Chunks.Enqueue(chunk);
                    if (chunk.AskForInput)
                    {
                        // One release per input request, so each wait on Asked matches one prompt.
                        Asked.Release();
                    }
                };
                ViewModel.ConnectingStateChanged += (_, state) =>
                {
                    Message = state.message;
                    States.Enqueue(state.loadingState);
                };
            }

            public PowerShellRemoteConsoleSessionViewModel ViewModel { get; }

            public PowerShellSM Machine { get; }

            /// <summary>
            /// Starts at zero: nothing is waiting to be answered yet.
            /// </summary>
            public SemaphoreSlim Asked { get; } = new SemaphoreSlim(0);

            public ConcurrentQueue<Core.Mobile.Models.TerminalLiveDataModel> Chunks { get; } = new();

            public ConcurrentQueue<LoadingState> States { get; } = new();

            public string Message { get; private set; }

            public void Answer(string value)
            {
                // Waits for the prompt before answering, so an answer cannot get ahead of its
                // question.
                Assert.True(Asked.Wait(Wait));
                Machine.InputValue = value;
                Machine.GetState().Release();
            }
        }

        /// <summary>
        /// A server data source signed in, with the access requests its server keeps (the server
        /// client is not joined yet).
        /// </summary>
        private sealed class SignedInServer : RDMSConnectionDataSource
        {
            /// <summary>
            /// A test sets it to false to sign the source out; IsReady follows it.
            /// </summary>
            public bool Signed { get; set; } = true;

            public AccessRequestEntity[] Requests { get; set; }

            public override bool IsReady => Signed;

            public override DataSourceSecurity Security { get; } = new UserSecurity();

            /// <summary>
            /// Returns the test's array as the server's requests; the listing under test filters
            /// and sorts it.
            /// </summary>
            public override AccessRequestEntity[] GetAccessRequests() => Requests;

            private sealed class UserSecurity : DataSourceSecurity
            {
                public override bool IsSupported => true;
            }
        }
    }
}
