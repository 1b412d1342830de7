/*
 * Declares the contract for a debug command console. Commands are registered by name with a
 * callback, results are echoed at three message levels to registered listeners, and executioners
 * can be pushed and popped. The host is itself both an echo listener and an executioner.
 */
using System.Collections.Generic;

namespace GameRuntime.Debug
{
    public enum DebugCommandMessage
    {
        Standard = 1, // 標準
        Error = 2, // エラー
        Warning = 3, // 警告
    }


    /// <summary>
    /// A callback is handed the host that ran it, so it can echo results or register further
    /// commands through that host.
    /// </summary>
    public delegate void DebugCommandExecute(IDebugCommandHost host, string command, IList<string> arguments);

    public interface IDebugCommandExecutioner
    {
        void ExecuteCommand(string command);
    }

    public interface IDebugEchoListner
    {
        void Echo(DebugCommandMessage messageType, string text);
    }

    public interface IDebugCommandHost : IDebugEchoListner, IDebugCommandExecutioner
    {
        // コマンド実行に対するインターフェース
        void RegisterCommand(string command, string description, DebugCommandExecute callback);
        void UnregisterCommand(string command);
        
        // 結果報告に対するインターフェース
        void Echo(string text);
        void EchoWarning(string text);
        void EchoError(string text);
        void RegisterEchoListner(IDebugEchoListner listner);
        void UnregisterEchoListner(IDebugEchoListner listner);

        // 実行モジュールに対するインターフェース
        void PushExecutioner(IDebugCommandExecutioner executioner);
        void PopExecutioner();
    }
}
