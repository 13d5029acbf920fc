/*
 * Queues binary loads and saves of one object of type T in a file under
 * Application.persistentDataPath, running each on a BackgroundWorker and reporting back through
 * callbacks. Load and Save start work at once when nothing is running or queued; otherwise they
 * add a state to waitingStates. The worker sets threadCompleted when it is done. Update, which the
 * owner must call repeatedly, sees that flag, fires OnLoaded or OnSaved on its own thread and
 * starts the next queued state. The head of waitingStates is the state currently running, and it
 * is removed only when that work completes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

namespace WelbeVel.IO
{
    /// <summary>
    /// 二进制读/写(线程安全)
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class BinarySave <T> where T : class, ICloneable, new ()
    {
        public Action<string> ErrorException;
        public Action<T> OnLoaded;
        public Action OnSaved;

        protected IOState currentState;
        protected BackgroundWorker thread;

        protected readonly bool IfNullCreateNew;
        protected readonly string filePath;

        /// <summary>
        /// The worker thread writes this when a job ends, and Update reads it on the owner's
        /// thread. WorkCompleted runs only from Update, so no callback fires without Update calls.
        /// </summary>
        protected bool threadCompleted;
        protected T threadSaveData;
        /// <summary>
        /// Holds the data from the latest Save made while busy. Each later queued Save overwrites
        /// it, so only the newest data gets written.
        /// </summary>
        protected T waitingSaveData;
        protected T loadedData;

        protected List<IOState> waitingStates;


        public BinarySave( string fileName, bool ifNullCreateNew = false )
        {
            filePath = Application.persistentDataPath + "/" + fileName;
            IfNullCreateNew = ifNullCreateNew;

            waitingStates = new List<IOState>();
            thread = new BackgroundWorker();
        }


        ~BinarySave()
        {
            thread = null;
            threadSaveData = null;
            waitingSaveData = null;
            loadedData = null;
        }


        /// <summary>
        /// A state equal to the running one may appear at most twice: the running entry plus one
        /// pending. Any other state may appear at most once. Example: while a save runs, the list
        /// is [Saving]; a second Save makes it [Saving, Saving]; a third Save leaves the list
        /// unchanged but replaces waitingSaveData. Two saves run in total, and the second writes
        /// the newest data.
        /// </summary>
        protected virtual void AddWaitingState( IOState state )
        {
            if (currentState == state)
            {
                if (waitingStates.FindAll( (s) =>
                {
                    return s == state;
                } ).Count < 2)
                {
                    waitingStates.Add( state );
                }
            }
            else if (!waitingStates.Contains( state ))
            {
                waitingStates.Add( state );
            }
        }

        protected virtual void RemoveState( IOState state )
        {
            // List.Remove drops only the first match, which is the head entry of the job that just
            // finished. A pending duplicate stays queued.
            waitingStates.Remove( state );
        }


        public void Update()
        {
            // Waiting for IsBusy to clear as well keeps RunWorkerAsync from being called while the
            // worker is still finishing, since that call throws on a busy worker.
            if (threadCompleted && !thread.IsBusy)
            {
                WorkCompleted();
            }
        }


        protected virtual void WorkCompleted()
        {
            // Cleared first so the next Update does not report the same job twice.
            threadCompleted = false;
            RemoveState( currentState );

            switch (currentState)
            {
                case (IOState.Loading):
                    if (OnLoaded != null) OnLoaded( loadedData );
                    // Dropped after OnLoaded so this object no longer holds a reference to the
                    // loaded instance.
                    loadedData = null;
                    break;
                case (IOState.Saving):
                    if (OnSaved != null) OnSaved();
                    break;
            }

            StartNextState();
        }


        protected virtual void StartNextState()
        {
            // Both handlers are detached before one is attached, so a run never also executes the
            // previous job's handler. Removing a handler that is not attached does nothing.
            thread.DoWork -= new DoWorkEventHandler( LoadThread );
            thread.DoWork -= new DoWorkEventHandler( SavingThread );

            if (0 < waitingStates.Count)
            {
                currentState = waitingStates[0];

                switch (waitingStates[0])
                {
                    case (IOState.Loading):
                        thread.DoWork += new DoWorkEventHandler( LoadThread );
                        thread.RunWorkerAsync();
                        break;
                    case (IOState.Saving):
                        // The save takes whatever data the most recent queued Save supplied, then
                        // clears that slot.
                        threadSaveData = waitingSaveData;
                        waitingSaveData = null;

                        thread.DoWork += new DoWorkEventHandler( SavingThread );
                        thread.RunWorkerAsync();
                        break;
                }
            }
            else
            {
                currentState = IOState.None;
            }
        }


        public virtual void Load()
        {
            // Even with an idle worker, a non-empty queue means a job is pending or awaiting its
            // Update, so the request is queued to keep the order.
            if (thread.IsBusy || 0 != waitingStates.Count)
            {
                AddWaitingState( IOState.Loading );
                return;
            }

            threadCompleted = false;
            currentState = IOState.Loading;
            // The running job is recorded at the head of the queue, which StartNextState and
            // RemoveState expect.
            waitingStates.Add( IOState.Loading );

            thread.DoWork += new DoWorkEventHandler( LoadThread );
            thread.RunWorkerAsync();
        }


        protected virtual void LoadThread( object sender, DoWorkEventArgs eventArgs )
        {
            // Reset first, so a missing or unreadable file yields null, or a new T when
            // IfNullCreateNew is set. A read error goes to ErrorException on the worker thread,
            // and the load still completes.
            loadedData = null;
            if (File.Exists( filePath ))
            {
                FileStream file = null;
                try
                {
                    file = File.Open( filePath, FileMode.Open );
                    BinaryFormatter binaryFormatter = new BinaryFormatter();

                    loadedData = (T)binaryFormatter.Deserialize( file );
                }
                catch (Exception exception)
                {
                    if (ErrorException != null) ErrorException( exception.Message );
                }
                finally
                {
                    if (file != null)
                    {
                        file.Flush();
                        file.Close();
                    }
                }
            }

            // If null create new
            if (IfNullCreateNew && loadedData == null)
            {
                loadedData = new T();
            }

            // Garbage Collector
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();

            // Set last so Update sees completion only after loadedData holds its final value.
            threadCompleted = true;
        }


        public virtual void Save( T data )
        {
            // A null argument is ignored without any callback.
            if (data == null) return;
            if (thread.IsBusy || 0 != waitingStates.Count)
            {
                AddWaitingState( IOState.Saving );
                waitingSaveData = data;
                return;
            }

            threadCompleted = false;
            currentState = IOState.Saving;
            waitingStates.Add( IOState.Saving );

            threadSaveData = data;
            thread.DoWork += new DoWorkEventHandler( SavingThread );
            thread.RunWorkerAsync();
        }


        protected virtual void SavingThread( object sender, DoWorkEventArgs eventArgs )
        {
            FileStream file = null;
            try
            {
                // File.Create creates the file, or truncates an existing one, before writing.
                file = File.Create( filePath );
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                binaryFormatter.Serialize( file, threadSaveData );
            }
            catch (Exception exception)
            {
                if (ErrorException != null) ErrorException( exception.Message );
            }
            finally
            {
                if (file != null)
                {
                    file.Flush();
                    file.Close();
                }
            }

            threadSaveData = null;
            // Completion is signalled even after an error, so OnSaved also fires when the write
            // threw.
            threadCompleted = true;
        }


        public virtual bool Delete()
        {
            // Runs synchronously on the caller's thread and bypasses the queue. File.Delete does
            // not throw for a missing file, so the method returns true in that case too.
            Debug.Log( filePath );
            try
            {
                File.Delete( filePath );
                return true;
            }
            catch (Exception exception)
            {
                if (ErrorException != null) ErrorException( exception.Message );
                return false;
            }
        }
    }
}
