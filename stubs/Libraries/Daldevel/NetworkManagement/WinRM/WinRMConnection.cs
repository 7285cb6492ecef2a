// Stand-in for the maker's Daldevel.NetworkManagement.WinRM library: a WinRM shell whose commands run on this machine with the local shell (/bin/sh -c), since the remote Windows host is not rebuilt.
using System.Collections;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Text;
using Daldevel.NetworkManagement.WinRM.Models;

namespace Daldevel.NetworkManagement.WinRM
{
    /// <summary>
    /// What one receive brought back: new output and errors (one line per property, see
    /// <see cref="WinRMConnection.parsePsObject"/>), a host call waiting for an answer, or the end.
    /// </summary>
    public class WinRMCommandOutput
    {
        public bool done;
        public string stdout;
        public string stderr;
        public PSObject hostCall;
    }

    /// <summary>
    /// A shell on the host. Only this machine is served: each command runs with <c>/bin/sh -c</c> in
    /// the user's home folder, with a <c>prompt</c> function that prints "PS &lt;folder&gt;&gt; ".
    /// A command asks for input the way Read-Host does by printing a line
    /// <c>#prompt|caption|message|name[:type]|...</c> (type System.String by default; a type ending
    /// in [] asks for an array, System.Management.Automation.PSCredential for a credential). That
    /// line becomes a "Prompt" host call; once every field is answered, the answers are written to
    /// the command's input, one line per field in order: a value, an array's items joined by ",",
    /// a credential as a user name line and a password line.
    /// </summary>
    public class WinRMConnection
    {
        public const string PromptMarker = "#prompt|";

        private const string Preamble = "prompt() { printf 'PS %s> ' \"$PWD\"; }\n";
        private static readonly TimeSpan ReceiveTimeout = TimeSpan.FromSeconds(1);
        private readonly ConcurrentDictionary<string, ShellCommand> commands = new ConcurrentDictionary<string, ShellCommand>();
        private byte[] sessionKey;

        /// <summary>
        /// A connection to the host as the given user; on this machine the commands run as the
        /// local user, so the credentials are kept but not checked.
        /// </summary>
        public WinRMConnection(string host, string userName = null, string password = null)
        {
            Host = host;
            UserName = userName;
            Password = password;
        }

        public string Host { get; }

        public string UserName { get; }

        public string Password { get; }

        public Guid runspacepool_id { get; private set; }

        public string shell_id { get; private set; }

        public string session_id { get; private set; }

        /// <summary>
        /// Opens the shell and agrees a session key for secure strings.
        /// </summary>
        public void open_shell()
        {
            if (Host != "localhost" && Host != "127.0.0.1")
            {
                throw new InvalidOperationException($"Connecting to remote server {Host} failed: the host cannot be reached.");
            }

            sessionKey = RandomNumberGenerator.GetBytes(32);
            shell_id = Guid.NewGuid().ToString().ToUpperInvariant();
            session_id = Guid.NewGuid().ToString().ToUpperInvariant();
        }

        /// <summary>
        /// Waits until the shell's runspace pool can run commands.
        /// </summary>
        public void waitForRunspace()
        {
            runspacepool_id = shell_id != null ? Guid.NewGuid() : throw new InvalidOperationException("The shell is not open.");
        }

        /// <summary>
        /// Starts a command and returns its id. A command that is not interactive gets no input.
        /// </summary>
        public string run_command(string command, bool interactive)
        {
            if (runspacepool_id == Guid.Empty)
            {
                throw new InvalidOperationException("The shell is not open.");
            }

            var shellCommand = new ShellCommand(Preamble + command);
            if (!interactive)
            {
                shellCommand.Process.StandardInput.Close();
            }

            string id = Guid.NewGuid().ToString().ToUpperInvariant();
            commands[id] = shellCommand;
            return id;
        }

        /// <summary>
        /// Hands the answered prompt to the command, then waits a while for its next output, host
        /// call or end. Output before a prompt line comes back first, the host call alone next.
        /// </summary>
        public void receive(string commandId, WinRMCommandOutput output)
        {
            var command = Find(commandId);
            command.DeliverAnswers(this);
            SpinWait.SpinUntil(() => !command.Lines.IsEmpty || command.Process.HasExited, ReceiveTimeout);

            var stdout = new List<string>();
            var stderr = new List<string>();
            while (command.Pending == null && command.Lines.TryPeek(out var line))
            {
                if (line.Text.StartsWith(PromptMarker) && !line.IsError)
                {
                    if (stdout.Count > 0)
                    {
                        break;
                    }

                    output.hostCall = command.Ask(line.Text);
                }
                else
                {
                    (line.IsError ? stderr : stdout).Add(line.Text);
                }

                command.Lines.TryDequeue(out _);
            }

            output.stdout = stdout.Count > 0 ? string.Join("\n", stdout) : output.stdout;
            output.stderr = stderr.Count > 0 ? string.Join("\n", stderr) : output.stderr;
            if (command.Lines.IsEmpty && command.Pending == null && command.Process.HasExited)
            {
                command.Process.WaitForExit();
                output.done = command.Lines.IsEmpty;
            }
        }

        /// <summary>
        /// Records answers to the pending prompt, keyed by field name.
        /// </summary>
        public void send_prompt_response(string commandId, Hashtable response)
        {
            var command = Find(commandId);
            foreach (DictionaryEntry entry in response)
            {
                command.Answers[entry.Key.ToString()] = entry.Value;
            }
        }

        /// <summary>
        /// Stops the command and forgets it.
        /// </summary>
        public void terminate_command(string commandId)
        {
            if (commandId != null && commands.TryRemove(commandId, out var command))
            {
                command.Process.Kill(true);
                command.Process.Dispose();
            }
        }

        /// <summary>
        /// Reads output as the shell sends it: one string property per line.
        /// </summary>
        public PSObject parsePsObject(string serialized)
        {
            return new PSObject
            {
                Props = (serialized ?? string.Empty).Split('\n').Select(l => (PSProperty)new PSString { Name = "Line", Value = l }).ToArray(),
            };
        }

        /// <summary>
        /// Encrypts a secure string with the session key (AES-CBC, the IV first).
        /// </summary>
        public byte[] encryptSecureString(string value)
        {
            using var aes = Aes.Create();
            aes.Key = sessionKey ?? throw new InvalidOperationException("The shell is not open.");
            return aes.IV.Concat(aes.EncryptCbc(Encoding.UTF8.GetBytes(value ?? string.Empty), aes.IV)).ToArray();
        }

        private string DecryptSecureString(string base64)
        {
            var data = Convert.FromBase64String(base64);
            using var aes = Aes.Create();
            aes.Key = sessionKey;
            return Encoding.UTF8.GetString(aes.DecryptCbc(data.AsSpan(16), data.AsSpan(0, 16)));
        }

        private ShellCommand Find(string commandId)
        {
            return commandId != null && commands.TryGetValue(commandId, out var command)
                ? command
                : throw new InvalidOperationException($"The command {commandId} is not running in the shell.");
        }

        private sealed class ShellCommand
        {
            public ShellCommand(string script)
            {
                var startInfo = new ProcessStartInfo("/bin/sh")
                {
                    ArgumentList = { "-c", script },
                    WorkingDirectory = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile),
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                };
                Process = new Process { StartInfo = startInfo };
                Process.OutputDataReceived += (_, e) => Add(e.Data, false);
                Process.ErrorDataReceived += (_, e) => Add(e.Data, true);
                Process.Start();
                Process.BeginOutputReadLine();
                Process.BeginErrorReadLine();
            }

            public Process Process { get; }

            public ConcurrentQueue<(string Text, bool IsError)> Lines { get; } = new ConcurrentQueue<(string Text, bool IsError)>();

            /// <summary>The fields (name, type) of the prompt waiting for answers; null without one.</summary>
            public (string Name, string Type)[] Pending { get; private set; }

            public Dictionary<string, object> Answers { get; } = new Dictionary<string, object>();

            /// <summary>
            /// Makes the "Prompt" host call of a prompt line: [caption, message, field descriptions].
            /// </summary>
            public PSObject Ask(string line)
            {
                var parts = line.Substring(PromptMarker.Length).Split('|');
                Pending = parts.Skip(2).Select(f => f.Split(':', 2)).Select(f => (f[0], f.Length > 1 ? f[1] : "System.String")).ToArray();
                Answers.Clear();
                var fields = Pending.Select(f => (PSProperty)new PSObject
                {
                    Props = new PSProperty[] { new PSString { Name = "name", Value = f.Name }, new PSString { Name = "parameterTypeFullName", Value = f.Type } },
                });
                var prompt = new PSObject
                {
                    Name = "mp",
                    LST = new PSProperty[]
                    {
                        new PSString { Value = parts[0] },
                        new PSString { Value = parts.ElementAtOrDefault(1) ?? string.Empty },
                        new PSObject { LST = fields.ToArray() },
                    },
                };
                var call = new PSObject { Props = new PSProperty[] { new PSString { Name = "mi", Value = "Prompt" }, prompt } };
                return new PSObject { Props = new PSProperty[] { call } };
            }

            /// <summary>
            /// Writes the answers to the command's input once every field of the prompt has one.
            /// </summary>
            public void DeliverAnswers(WinRMConnection connection)
            {
                if (Pending == null || Pending.Any(f => !Answers.ContainsKey(f.Name)))
                {
                    return;
                }

                foreach (var field in Pending)
                {
                    switch (Answers[field.Name])
                    {
                        case PSObject credential:
                            Process.StandardInput.WriteLine(credential.getProperty("UserName"));
                            Process.StandardInput.WriteLine(connection.DecryptSecureString((string)credential.getProperty("Password")));
                            break;
                        case IEnumerable<string> items:
                            Process.StandardInput.WriteLine(string.Join(",", items));
                            break;
                        case PSProperty value:
                            Process.StandardInput.WriteLine(value.GetValue());
                            break;
                    }
                }

                Process.StandardInput.Flush();
                Pending = null;
            }

            private void Add(string text, bool isError)
            {
                if (text != null)
                {
                    Lines.Enqueue((text, isError));
                }
            }
        }
    }
}
