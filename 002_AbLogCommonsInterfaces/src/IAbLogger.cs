/*
 * Declares a logging contract: a logger is started with app information and options and shut down,
 * can be locked or unlocked, and exposes buffered log items. It writes messages at five severity
 * levels, with optional exceptions, and offers an awaitable flush.
 */
namespace AbLog.Commons.Interfaces;

using AbCommons.Models;
using AbLog.Commons.Enumerations;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

public interface IAbLogger
{
    string Target { get; }

    Type CallingType { get; set; }

    AbLogStatus Status { get; }

    bool IsUnlocked { get; }

    bool IsInitialized { get; }

    /// <summary>
    /// Callers using this interface get these defaults no matter what the implementation declares:
    /// Information level, a buffer count of 50, -1 for both target limits, and the logger name
    /// "Log4Net".
    /// </summary>
    void Startup(
        AppInformation appInformation,
        AbLogLevel abLogLevel = AbLogLevel.Information,
        object? target = null,
        int bufferedLogItemsCount = 50,
        int maximumTargetCount = -1,
        int maximumTargetSize = -1,
        string loggerName = "Log4Net");

    void Shutdown();

    void Unlock();

    void Lock();

    List<string> FetchBufferedLogItems();

    void Debug(object message);

    void Debug(object message, Exception? exception);

    /// <summary>
    /// Takes the message as a delegate; here the exception parameter is optional, unlike the object
    /// overloads.
    /// </summary>
    void Debug(Func<object> message, Exception? exception = null);

    void Info(object message);

    void Info(object message, Exception? exception);


    void Warn(object message);

    void Warn(object message, Exception? exception);


    void Error(object message);

    void Error(object message, Exception? exception);


    void Fatal(object message);

    void Fatal(object message, Exception? exception);


    Task Flush();
}
