/*
 * Runs a set of Unity coroutine steps, each written as an explicit state machine nested in World.
 * Every MoveNext copies State, sets it to -1 and switches on the copy, so a step that throws or
 * reaches the end leaves the machine finished. Each yield stores a WaitForSeconds, an
 * AsyncOperation or 0 in CurrentValue, which both Current properties return. Most routines yield 0
 * once more before returning false. Fields such as Source, Data, Owner or CallbackWrapper are read
 * but never assigned here, so whoever creates a routine must set them before the first MoveNext;
 * Dispose only sets State to -1 and Reset is not supported.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public partial class World : MonoBehaviour
{
    private sealed partial class AsyncOperationEnumerator : IEnumerator<object>, System.Collections.IEnumerator, IDisposable
    {
        /// <summary>
        /// Serialises asset unloading through the shared ScreenBase.m_LockDlg flag. Step 0 gives up
        /// at once if the flag is already set. Otherwise it sets the flag and yields the
        /// AsyncOperation, so the coroutine resumes after Resources.UnloadUnusedAssets finishes.
        /// Step 1 clears the flag and yields 0 for one more frame, and step 2 ends.
        /// </summary>
        public bool MoveNext()
        {
            int state = State;
            State = -1;
            switch (state)
            {
                case 0:
                    // While another run holds the flag, this run ends without unloading anything,
                    // and the caller only sees an empty sequence.
                    if (ScreenBase.m_LockDlg)
                    {
                        return false;
                    }

                    ScreenBase.m_LockDlg = true;
                    if (World.UseDebugLog)
                    {
                        Debug.LogWarning(@"####################################   UnloadUnUsed @@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@");
                    }

                    Operation = Resources.UnloadUnusedAssets();
                    CurrentValue = Operation;
                    State = 1;
                    return true;
                case 1:
                    // Only this step releases the flag. Dispose just sets State to -1, so a run
                    // abandoned while waiting on Operation leaves m_LockDlg set.
                    ScreenBase.m_LockDlg = false;
                    CurrentValue = 0;
                    State = 2;
                    return true;
                case 2:
                    State = -1;
                    return false;
            }

            return false;
        }

        [System.Diagnostics.DebuggerHiddenAttribute]
        public void Dispose()
        {
            State = -1;
        }

        [System.Diagnostics.DebuggerHiddenAttribute]
        public void Reset()
        {
            throw new NotSupportedException();
        }
    }

    private sealed partial class AsyncOperationEnumerator
    {
        /// <summary>
        /// 0 means not started, 1 means waiting on Operation, 2 means after the final frame, and -1
        /// means finished.
        /// </summary>
        internal int State;

        internal AsyncOperation Operation;

        internal object CurrentValue;

        object System.Collections.Generic.IEnumerator<object>.Current
        {
            [System.Diagnostics.DebuggerHiddenAttribute]
            get {
                return CurrentValue;
            }
        }

        object System.Collections.IEnumerator.Current
        {
            [System.Diagnostics.DebuggerHiddenAttribute]
            get {
                return CurrentValue;
            }
        }
    }

    /// <summary>
    /// Walks Data.Files in order, unpacking or copying each file from the arch folder into the
    /// cache folder and updating Data.ProgressBar between files. It then writes the time file,
    /// deletes temporary folders and raises Data.Completed. Index and the paths live in fields so
    /// they persist between MoveNext calls.
    /// </summary>
    private sealed class ResourceExtractRoutine : IEnumerator<object>, System.Collections.IEnumerator, IDisposable
    {
        /// <summary>
        /// Set to true at the start of each run. A missing pak or any exception in
        /// ExtractCurrentFile clears it, and it decides whether the time file is written.
        /// </summary>
        internal bool IsSuccess;

        internal Dictionary<DirectoryInfo, string> TempDirectories;

        internal string CacheDir;

        internal string ArchDir;

        /// <summary>
        /// Files entries are cast to string, and ProgressBar is used without a null check, so it
        /// must be set.
        /// </summary>
        internal WrapData Data;

        /// <summary>
        /// Position in Data.Files. Step 1 resets it to 0, and step 2 advances it after each yielded
        /// pause.
        /// </summary>
        internal int Index;

        internal string FileName;

        internal string Extension;

        internal bool IsTextList;

        internal bool IsBundleList;

        internal bool IsPak;

        internal string FileDir;

        internal FileStream PakStream;

        internal string PakPath;

        internal FileStream PakStreamRef;

        internal string ListBundlesSource;

        internal string[] PathParts;

        internal string SourcePath;

        internal string ErrorPath;

        internal Exception Error;

        internal FileStream TimeStream;

        internal StreamWriter TimeWriter;

        internal Dictionary<DirectoryInfo, string>.Enumerator DirEnumerator;

        internal KeyValuePair<DirectoryInfo, string> CurrentDirEntry;

        internal Exception DeleteError;

        /// <summary>
        /// 0 is setup, 1 starts the loop, 2 moves to the next file, 3 follows the final 0.5 s
        /// pause, and 4 ends.
        /// </summary>
        internal int State;

        internal object CurrentValue;

        internal WrapData DataRef;

        internal World Owner;

        public ResourceExtractRoutine()
        {
        }

        object System.Collections.Generic.IEnumerator<object>.Current
        {
            [System.Diagnostics.DebuggerHiddenAttribute]
            get
            {
                return CurrentValue;
            }
        }

        object System.Collections.IEnumerator.Current
        {
            [System.Diagnostics.DebuggerHiddenAttribute]
            get
            {
                return CurrentValue;
            }
        }

        /// <summary>
        /// Steps 1 and 2 fall through to the shared loop body below. That body handles one file per
        /// call and yields 0.02 s between files. The loop stops when the list runs out or when
        /// ExtractCurrentFile returns false.
        /// </summary>
        public bool MoveNext()
        {
            int state = State;
            State = -1;
            switch (state)
            {
                case 0:
                    IsSuccess = true;
                    TempDirectories = new Dictionary<DirectoryInfo, string>();
                    // CacheDir ends with '/'. ArchDir is the arch folder inside it, and the names
                    // in Data.Files are resolved against it.
                    CacheDir = string.Concat(ResourcesProc.GetCachedDirectory(), "/");
                    ArchDir = string.Concat(CacheDir, "/arch/");
                    // The bar counts files, not bytes: with 8 files its range is 0 to 8.
                    Data.ProgressBar.SetMaxValue(Data.Files.Count);
                    Data.ProgressBar.SetValue(0);
                    Data.ProgressBar.SetCustomText("0%");
                    // Waits 0.05 s before any file is handled; step 1 then starts the loop at
                    // index 0.
                    CurrentValue = new WaitForSeconds(0.05f);
                    State = 1;
                    return true;
                case 1:
                    Index = 0;
                    break;
                case 2:
                    Index = Index + 1;
                    break;
                case 3:
                    CurrentValue = 0;
                    State = 4;
                    return true;
                case 4:
                    State = -1;
                    return false;
                default:
                    return false;
            }

            // An empty Files list goes straight to the finish with IsSuccess still true. The bar
            // shows Index after file Index is handled, so it trails one file behind until the
            // finish sets it to MaxValue.
            if (Index < Data.Files.Count && ExtractCurrentFile())
            {
                Data.ProgressBar.SetValue(Index);
                UIProgressBarColored bar = Data.ProgressBar;
                // Integer division truncates: with Index 3 of 8 files, 300 / 8 gives 37, shown as
                // "37%".
                int percent = (Index * 100) / Data.Files.Count;
                bar.SetCustomText(string.Concat(percent.ToString(), "%"));
                CurrentValue = new WaitForSeconds(0.02f);
                State = 2;
                return true;
            }

            // The time file is written only when every file succeeded. It holds Data.TimeString on
            // one line, in CacheDir, under the name from ResourcesProc.GetTimeFileName().
            if (IsSuccess)
            {
                if (Data.TimeString != string.Empty)
                {
                    TimeStream = new FileStream(string.Concat(CacheDir, ResourcesProc.GetTimeFileName()), FileMode.Create);
                    try
                    {
                        TimeWriter = new StreamWriter(TimeStream);
                        TimeWriter.WriteLine(Data.TimeString);
                        TimeWriter.Flush();
                    }
                    finally
                    {
                        // Disposing the FileStream closes the file, but the StreamWriter itself is
                        // never disposed, so the Flush above is what puts the text into the file.
                        if (TimeStream != null)
                        {
                            ((IDisposable) (TimeStream)).Dispose();
                        }
                    }
                }
                else
                {
                    // An empty time stamp is logged and reported, but it neither clears IsSuccess
                    // nor stops the finish.
                    if (World.UseDebugLog)
                    {
                        Debug.LogError("e.m_time empty!!!!!!!!!!!!!!!!!!!!!");
                    }

                    ErrorReportException.SentFormattedMSG("e.m_time empty ", StackTraceUtility.ExtractStackTrace());
                }
            }

            // Unloading, cleanup and completion run whether or not extraction succeeded.
            World.Instance.UnloadUnUsed();
            // Each recorded temporary directory that still exists is deleted recursively.
            DirEnumerator = TempDirectories.GetEnumerator();
            try
            {
                while (DirEnumerator.MoveNext())
                {
                    CurrentDirEntry = DirEnumerator.Current;
                    if (Directory.Exists(CurrentDirEntry.Key.FullName))
                    {
                        Directory.Delete(CurrentDirEntry.Key.FullName, true);
                    }
                }
            }
            finally
            {
                DirEnumerator.Dispose();
            }

            // The arch folder is removed recursively even after a failure. An error here is
            // reported with its message and does not stop completion.
            try
            {
                if (Directory.Exists(ArchDir))
                {
                    Directory.Delete(ArchDir, true);
                }
            }
            catch (Exception e)
            {
                DeleteError = e;
                ErrorReportException.SentFormattedMSG(string.Concat("delete dir ", DeleteError.Message), string.Empty);
            }

            TempDirectories.Clear();
            if (World.UseDebugLog)
            {
                Debug.Log("RESOURCES LOADED!  ==  " + IsSuccess);
            }

            // Completed is raised with a null sender and null arguments on both success and
            // failure, so handlers cannot read the outcome from them.
            if (Data.Completed != null)
            {
                Data.Completed(null, null);
            }

            // Sets the bar to full and "100%" whatever the outcome, then waits 0.5 s. Steps 3 and
            // 4 yield one more 0 and end.
            Data.ProgressBar.SetValue(Data.ProgressBar.MaxValue);
            Data.ProgressBar.SetCustomText("100%");
            CurrentValue = new WaitForSeconds(0.5f);
            State = 3;
            return true;
        }

        /// <summary>
        /// Handles Data.Files[Index], a path relative to ArchDir. It returns false only when a pak
        /// file is missing, which ends the loop. Any exception is reported, shows the size error
        /// dialog and clears IsSuccess, but the method still returns true, so the remaining files
        /// are still attempted.
        /// </summary>
        private bool ExtractCurrentFile()
        {
            FileName = (string) Data.Files[Index];
            Extension = Path.GetExtension(FileName);
            // A name can match more than one kind. A .txt whose name contains list_bundles is
            // copied both as the bundle list and as a text list. A .pak whose name contains
            // list_bundles is treated only as a bundle list.
            IsTextList = Extension == ".txt";
            IsBundleList = FileName.Contains("list_bundles");
            IsPak = Extension == ".pak" ? !IsBundleList : false;
            FileDir = Path.GetDirectoryName(string.Concat(ArchDir, "/", FileName));
            try
            {
                // The file's parent folder under ArchDir is created first if it is missing.
                if (!Directory.Exists(FileDir))
                {
                    Directory.CreateDirectory(FileDir);
                }

                if (IsPak)
                {
                    PakStream = null;
                    PakPath = string.Concat(ArchDir, "/", FileName);
                    if (!File.Exists(PakPath))
                    {
                        IsSuccess = false;
                        ErrorReportException.SentFormattedMSG(string.Concat("File not exist", PakPath), string.Empty);
                        return false;
                    }

                    // PakStreamRef keeps the stream so the finally can dispose it if
                    // ExtractFromStream throws. On success the stream is already closed, so the
                    // pak file can be deleted once its contents are in CacheDir.
                    PakStream = new FileStream(PakPath, FileMode.Open);
                    PakStreamRef = PakStream;
                    try
                    {
                        BundleArch.ExtractFromStream(PakStream, CacheDir);
                        PakStream.Close();
                        PakStream.Dispose();
                        PakStream = null;
                        File.Delete(PakPath);
                    }
                    finally
                    {
                        if (PakStreamRef != null)
                        {
                            ((IDisposable) (PakStreamRef)).Dispose();
                        }
                    }
                }

                if (IsBundleList)
                {
                    ListBundlesSource = string.Concat(ArchDir, "/", FileName);
                    if (File.Exists(ListBundlesSource))
                    {
                        // Overwrites any existing list_bundles.u3d in the cache.
                        File.Copy(ListBundlesSource, string.Concat(CacheDir, "/list_bundles.u3d"), true);
                    }
                }

                if (IsTextList)
                {
                    // PathParts[1] is the second '/'-separated segment, so "lists/items.txt" is
                    // copied into CacheDir as items.txt. A name with no '/' throws
                    // IndexOutOfRangeException, which the catch below handles like any other
                    // failure.
                    PathParts = FileName.Split(new char[]
                    {
                        '/'
                    });
                    SourcePath = string.Concat(ArchDir, "/", FileName);
                    if (File.Exists(SourcePath))
                    {
                        File.Copy(SourcePath, string.Concat(CacheDir, "/", PathParts[1]), true);
                    }
                }
            }
            catch (Exception c)
            {
                // Deletes the archived copy of the failing file and reports the error. It then
                // asks Owner, which must be set, to show the size error dialog with twice
                // World.RequiredSpace.
                Error = c;
                ErrorPath = string.Concat(ArchDir, "/", FileName);
                if (File.Exists(ErrorPath))
                {
                    File.Delete(ErrorPath);
                }

                if (World.UseDebugLog)
                {
                    Debug.LogError(string.Concat(" <<<<<<<<<<<<<<<<<<<<<<<<<  ERROR : >>>>>>>>>>>>>>>>>>>>>>>>>>>>> ", Error.Message, " ", Error.StackTrace));
                }

                ErrorReportException.SentFormattedMSG(Error.Message, Error.StackTrace);
                Owner.ShowSizeErrorDialog(World.RequiredSpace * 2);
                IsSuccess = false;
            }

            return true;
        }

        [System.Diagnostics.DebuggerHiddenAttribute]
        public void Dispose()
        {
            State = -1;
        }

        [System.Diagnostics.DebuggerHiddenAttribute]
        public void Reset()
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Polls Data.Download every 0.03 s and maps its progress onto the WrapData progress bar,
    /// adding it to the value the bar had when the routine started. A download error found while
    /// polling is stored in Data.Error.
    /// </summary>
    private sealed class UpdateProgressState : IEnumerator<object>, System.Collections.IEnumerator, IDisposable
    {
        internal int StartProgress;

        internal WrapLinkData Data;

        internal int State;

        internal object CurrentValue;

        internal WrapLinkData PendingLink;

        public UpdateProgressState()
        {
        }

        object System.Collections.Generic.IEnumerator<object>.Current
        {
            [System.Diagnostics.DebuggerHiddenAttribute]
            get {
                return CurrentValue;
            }
        }

        object System.Collections.IEnumerator.Current
        {
            [System.Diagnostics.DebuggerHiddenAttribute]
            get {
                return CurrentValue;
            }
        }

        public bool MoveNext()
        {
            int state = State;
            State = -1;
            switch (state)
            {
                case 0:
                    // StartProgress is the bar's value at entry, and MaxValue becomes 100 so the
                    // added part reads as a percentage. Without a bar the download is still
                    // polled.
                    StartProgress = 0;
                    if (Data.Data.ProgressBar != null)
                    {
                        StartProgress = Data.Data.ProgressBar.Value;
                        Data.Data.ProgressBar.MaxValue = 100;
                    }

                    break;
                case 1:
                    // On an error the WWW is disposed and Download is set to null, so callers see
                    // Error set and no download. The routine then yields 0 once and ends.
                    if (Data.Download != null && Data.Download.error != null)
                    {
                        Data.Error = Data.Download.error;
                        Data.Download.Dispose();
                        Data.Download = null;
                        CurrentValue = 0;
                        State = 2;
                        return true;
                    }

                    break;
                case 2:
                    State = -1;
                    return false;
                default:
                    return false;
            }

            // A null Download ends the routine at once, without any yield.
            if (Data.Download == null)
            {
                return false;
            }

            if (!Data.Download.isDone && Data.Download.error == null)
            {
                if (Data.Data.ProgressBar != null)
                {
                    // Progress is scaled by Coefficient. For example, a start of 20, a Coefficient
                    // of 0.5 and progress 0.6 give 20 + (int)(0.5 * 0.6 * 100) = 50.
                    Data.Data.ProgressBar.Value = StartProgress + ((int) ((Data.Coefficient * Data.Download.progress) * 100f));
                }

                CurrentValue = new WaitForSeconds(0.03f);
                State = 1;
                return true;
            }

            // Once the download is done the routine yields 0 once and ends, without updating the
            // bar for the final progress.
            CurrentValue = 0;
            State = 2;
            return true;
        }

        [System.Diagnostics.DebuggerHiddenAttribute]
        public void Dispose()
        {
            State = -1;
        }

        [System.Diagnostics.DebuggerHiddenAttribute]
        public void Reset()
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Waits until the clip held in the wrapper's ClipElements has loaded, checking every 0.01 s.
    /// It then calls the wrapper's Callback with a null sender and the wrapper itself, so the
    /// handler can read m_Params back.
    /// </summary>
    private sealed class WaitClipLoadIterator : IEnumerator<object>, System.Collections.IEnumerator, IDisposable
    {
        internal object Source;

        internal WrapAssignDelegate CallbackWrapper;

        internal ClipElements ClipArgs;

        internal int State;

        internal object CurrentValue;

        internal object Extra;

        public WaitClipLoadIterator()
        {
        }

        object System.Collections.Generic.IEnumerator<object>.Current
        {
            [System.Diagnostics.DebuggerHiddenAttribute]
            get {
                return CurrentValue;
            }
        }

        object System.Collections.IEnumerator.Current
        {
            [System.Diagnostics.DebuggerHiddenAttribute]
            get {
                return CurrentValue;
            }
        }

        public bool MoveNext()
        {
            int state = State;
            State = -1;
            switch (state)
            {
                case 0:
                    // Source must be a WrapAssignDelegate and its m_Params a ClipElements, because
                    // casting any other type throws. A null wrapper or a null m_Params ends the
                    // routine without a callback.
                    CallbackWrapper = (WrapAssignDelegate) Source;
                    if (CallbackWrapper == null || CallbackWrapper.m_Params == null)
                    {
                        CurrentValue = 0;
                        State = 2;
                        return true;
                    }

                    ClipArgs = (ClipElements) CallbackWrapper.m_Params;
                    // A null clip counts as ready and goes straight to the callback.
                    if (ClipArgs != null && ClipArgs.clip != null && !ClipArgs.clip.isLoaded)
                    {
                        CurrentValue = new WaitForSeconds(0.01f);
                        State = 1;
                        return true;
                    }

                    break;
                case 1:
                    if (!ClipArgs.clip.isLoaded)
                    {
                        CurrentValue = new WaitForSeconds(0.01f);
                        State = 1;
                        return true;
                    }

                    break;
                case 2:
                    State = -1;
                    return false;
                default:
                    return false;
            }

            if (CallbackWrapper.Callback != null)
            {
                CallbackWrapper.Callback(null, CallbackWrapper);
            }

            CurrentValue = 0;
            State = 2;
            return true;
        }

        [System.Diagnostics.DebuggerHiddenAttribute]
        public void Dispose()
        {
            State = -1;
        }

        [System.Diagnostics.DebuggerHiddenAttribute]
        public void Reset()
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Waits for the number of seconds held in the wrapper's m_Params, then calls Callback with two
    /// nulls.
    /// </summary>
    private sealed class DelayedCallbackRoutine : IEnumerator<object>, System.Collections.IEnumerator, IDisposable
    {
        internal object Source;

        internal WrapAssignDelegate CallbackWrapper;

        internal int State;

        internal object CurrentValue;

        internal object Extra;

        public DelayedCallbackRoutine()
        {
        }

        object System.Collections.Generic.IEnumerator<object>.Current
        {
            [System.Diagnostics.DebuggerHiddenAttribute]
            get {
                return CurrentValue;
            }
        }

        object System.Collections.IEnumerator.Current
        {
            [System.Diagnostics.DebuggerHiddenAttribute]
            get {
                return CurrentValue;
            }
        }

        public bool MoveNext()
        {
            int state = State;
            State = -1;
            switch (state)
            {
                case 0:
                    CallbackWrapper = (WrapAssignDelegate) Source;
                    // m_Params must hold a boxed float, because unboxing a boxed int or double
                    // with (float) throws InvalidCastException. For example, 2.5f waits 2.5 s.
                    CurrentValue = new WaitForSeconds((float) CallbackWrapper.m_Params);
                    State = 1;
                    return true;
                case 1:
                    if (CallbackWrapper != null && CallbackWrapper.Callback != null)
                    {
                        CallbackWrapper.Callback(null, null);
                    }

                    CurrentValue = 0;
                    State = 2;
                    return true;
                case 2:
                    State = -1;
                    break;
            }

            return false;
        }

        [System.Diagnostics.DebuggerHiddenAttribute]
        public void Dispose()
        {
            State = -1;
        }

        [System.Diagnostics.DebuggerHiddenAttribute]
        public void Reset()
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Looks up the root panel by name every 0.05 s until GameObject.Find returns it, then passes
    /// that object to Callback along with the wrapper. There is no limit on the number of attempts.
    /// </summary>
    private sealed class WaitGameObjectRoutine : IEnumerator<object>, System.Collections.IEnumerator, IDisposable
    {
        internal object Source;

        internal WrapAssignDelegate CallbackWrapper;

        internal GameObject Target;

        internal int State;

        internal object CurrentValue;

        internal object Extra;

        public WaitGameObjectRoutine()
        {
        }

        object System.Collections.Generic.IEnumerator<object>.Current
        {
            [System.Diagnostics.DebuggerHiddenAttribute]
            get {
                return CurrentValue;
            }
        }

        object System.Collections.IEnumerator.Current
        {
            [System.Diagnostics.DebuggerHiddenAttribute]
            get {
                return CurrentValue;
            }
        }

        public bool MoveNext()
        {
            int state = State;
            State = -1;
            switch (state)
            {
                case 0:
                    CallbackWrapper = (WrapAssignDelegate) Source;
                    Target = null;
                    break;
                case 1:
                    // Unity's overloaded == is used here, so a destroyed object also counts as not
                    // found.
                    if (!(Target == null))
                    {
                        if (CallbackWrapper != null && CallbackWrapper.Callback != null)
                        {
                            CallbackWrapper.Callback(Target, CallbackWrapper);
                        }

                        CurrentValue = 0;
                        State = 2;
                        return true;
                    }

                    break;
                case 2:
                    State = -1;
                    return false;
                default:
                    return false;
            }

            // GameObject.Find returns only active objects, so an inactive root panel keeps the
            // routine polling.
            Target = GameObject.Find(PanelNames.GetRootPanel());
            CurrentValue = new WaitForSeconds(0.05f);
            State = 1;
            return true;
        }

        [System.Diagnostics.DebuggerHiddenAttribute]
        public void Dispose()
        {
            State = -1;
        }

        [System.Diagnostics.DebuggerHiddenAttribute]
        public void Reset()
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Calls CallbackWrapper.Callback with two nulls once per second, without end. Step 1 fires the
    /// callback and moves to step 2, which waits another second just as step 0 does. It stops only
    /// when Dispose sets State to -1 or the coroutine is no longer stepped.
    /// </summary>
    private sealed class DelayedOneSecondRoutine : IEnumerator<object>, System.Collections.IEnumerator, IDisposable
    {
        internal WrapAssignDelegate CallbackWrapper;

        internal int State;

        internal object CurrentValue;

        internal WrapAssignDelegate SecondCallback;

        public DelayedOneSecondRoutine()
        {
        }

        object System.Collections.Generic.IEnumerator<object>.Current
        {
            [System.Diagnostics.DebuggerHiddenAttribute]
            get {
                return CurrentValue;
            }
        }

        object System.Collections.IEnumerator.Current
        {
            [System.Diagnostics.DebuggerHiddenAttribute]
            get {
                return CurrentValue;
            }
        }

        public bool MoveNext()
        {
            int state = State;
            State = -1;
            switch (state)
            {
                case 0:
                case 2:
                    CurrentValue = new WaitForSeconds(1f);
                    State = 1;
                    return true;
                case 1:
                    if (CallbackWrapper != null && CallbackWrapper.Callback != null)
                    {
                        CallbackWrapper.Callback(null, null);
                    }

                    CurrentValue = 0;
                    State = 2;
                    return true;
                default:
                    return false;
            }
        }

        [System.Diagnostics.DebuggerHiddenAttribute]
        public void Dispose()
        {
            State = -1;
        }

        [System.Diagnostics.DebuggerHiddenAttribute]
        public void Reset()
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Checks once per second whether the current screen is neither merchant nor market. When it is
    /// neither, the routine calls the wrapper's Callback and ends. The first check happens
    /// immediately, so a suitable screen fires on the first MoveNext.
    /// </summary>
    private sealed class WaitNonShopRoutine : IEnumerator<object>, System.Collections.IEnumerator, IDisposable
    {
        internal object Source;

        internal WrapAssignDelegate CallbackWrapper;

        internal int State;

        internal object CurrentValue;

        internal object Extra;

        public WaitNonShopRoutine()
        {
        }

        object System.Collections.Generic.IEnumerator<object>.Current
        {
            [System.Diagnostics.DebuggerHiddenAttribute]
            get {
                return CurrentValue;
            }
        }

        object System.Collections.IEnumerator.Current
        {
            [System.Diagnostics.DebuggerHiddenAttribute]
            get {
                return CurrentValue;
            }
        }

        public bool MoveNext()
        {
            int state = State;
            State = -1;
            switch (state)
            {
                case 0:
                case 1:
                    if (World.GetCurrentScreen() != EScreenID.merchant && World.GetCurrentScreen() != EScreenID.market)
                    {
                        // Source is optional here: a null Source or any other type ends the
                        // routine without a callback.
                        if (Source != null && Source is WrapAssignDelegate)
                        {
                            CallbackWrapper = (WrapAssignDelegate) Source;
                            if (CallbackWrapper.Callback != null)
                            {
                                CallbackWrapper.Callback(null, CallbackWrapper);
                            }
                        }

                        CurrentValue = 0;
                        State = 2;
                        return true;
                    }

                    CurrentValue = new WaitForSeconds(1f);
                    State = 1;
                    return true;
                case 2:
                    State = -1;
                    return false;
                default:
                    return false;
            }
        }

        [System.Diagnostics.DebuggerHiddenAttribute]
        public void Dispose()
        {
            State = -1;
        }

        [System.Diagnostics.DebuggerHiddenAttribute]
        public void Reset()
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Checks World.Instance.Character.IsLoading immediately and then every 0.1 s. Once it reports
    /// false, the routine calls the wrapper's Callback and ends.
    /// </summary>
    private sealed class WaitLoadRoutine : IEnumerator<object>, System.Collections.IEnumerator, IDisposable
    {
        internal object Source;

        internal WrapAssignDelegate CallbackWrapper;

        internal int State;

        internal object CurrentValue;

        internal object Extra;

        public WaitLoadRoutine()
        {
        }

        object System.Collections.Generic.IEnumerator<object>.Current
        {
            [System.Diagnostics.DebuggerHiddenAttribute]
            get {
                return CurrentValue;
            }
        }

        object System.Collections.IEnumerator.Current
        {
            [System.Diagnostics.DebuggerHiddenAttribute]
            get {
                return CurrentValue;
            }
        }

        public bool MoveNext()
        {
            int state = State;
            State = -1;
            switch (state)
            {
                case 0:
                    // Source is cast directly, so it must be a WrapAssignDelegate or null. A null
                    // Source skips the callback but still waits for loading to finish.
                    CallbackWrapper = (WrapAssignDelegate) Source;
                    break;
                case 1:
                    break;
                case 2:
                    State = -1;
                    return false;
                default:
                    return false;
            }

            if (!World.Instance.Character.IsLoading())
            {
                if (CallbackWrapper != null && CallbackWrapper.Callback != null)
                {
                    CallbackWrapper.Callback(null, CallbackWrapper);
                }

                CurrentValue = 0;
                State = 2;
                return true;
            }

            CurrentValue = new WaitForSeconds(0.1f);
            State = 1;
            return true;
        }

        [System.Diagnostics.DebuggerHiddenAttribute]
        public void Dispose()
        {
            State = -1;
        }

        [System.Diagnostics.DebuggerHiddenAttribute]
        public void Reset()
        {
            throw new NotSupportedException();
        }
    }
}
