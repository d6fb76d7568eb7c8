using System;
using System.Threading;
using UnityEngine;

/// <summary>
/// Work that runs on its own thread: Start runs the subclass's ThreadFunction there once, and
/// IsDone turns true when it has returned. Results are read from the subclass after IsDone.
/// </summary>
public abstract class ThreadedJob
{
    private readonly object doneLock = new object();
    private bool isDone = false;
    private Thread thread = null;

    /// <summary>
    /// True once ThreadFunction has returned (or thrown, which is logged). Safe to read from any
    /// thread.
    /// </summary>
    public bool IsDone
    {
        get
        {
            lock (doneLock)
            {
                return isDone;
            }
        }
    }

    /// <summary>
    /// Starts the thread. A background thread, so a job still running does not keep the program
    /// open.
    /// </summary>
    public void Start()
    {
        thread = new Thread(run);
        thread.IsBackground = true;
        thread.Start();
    }

    /// <summary>
    /// Stops the thread if it is still running; IsDone stays false.
    /// </summary>
    public void Abort()
    {
        if (thread != null && thread.IsAlive)
        {
            thread.Abort();
        }
    }

    /// <summary>
    /// The job's work; runs on the job's thread.
    /// </summary>
    protected abstract void ThreadFunction();

    private void run()
    {
        try
        {
            ThreadFunction();
        }
        catch (ThreadAbortException)
        {
            return;
        }
        catch (Exception e)
        {
            Debug.LogError("Threaded job failed: " + e);
        }

        lock (doneLock)
        {
            isDone = true;
        }
    }
}
