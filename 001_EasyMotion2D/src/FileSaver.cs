/*
 * Writes a byte array once into the cached resources directory, under the file name taken from a
 * path or URL. The constructor wraps the bytes in a memory stream, and Save writes them. On any
 * exception, Save reports the error and shows a disk-space dialog with an Exit button. The stream
 * is disposed and set to null in finally, so a second Save, or one for a null array, returns
 * without writing.
 */
using System;
using System.Collections;
using System.IO;

class FileSaver
{
    private MemoryStream stream;
    internal string StatusText;

    internal FileSaver(byte[] arr)
    {
        StatusText = string.Empty;
        if (arr != null)
            stream = new MemoryStream(arr);
    }

    internal void Save(string file_url, FileMode mode)
    {
        if (stream == null)
            return;

        // Keeps only the part after the last directory separator; for example, "a/b/c.png" gives
        // "c.png".
        string fileName = Path.GetFileName(file_url);
        try
        {
            using (FileStream file = new FileStream(ResourcesProc.GetCachedDirectory() + "/" + fileName, mode))
            {
                file.Write(stream.ToArray(), 0, (int)stream.Length);
                file.Flush();
                file.Close();
            }
        }
        catch (Exception e)
        {
            ErrorReportException.SentFormattedMSG("ERROR: save file: " + e.Message, e.StackTrace);
            WrapWndParams param = new WrapWndParams();
            param.Caption = World.GetErrorTitle();
            param.sound = EDialogSound.ui_message;
            param.NoticeId = "ib_notice";
            // The message is built with twice World.RequiredSpace.
            param.text = World.GetDiskSpaceMessage(World.RequiredSpace * 2);
            ArrayList buttons = new ArrayList();
            buttons.Add(EButton.Exit);
            param.Buttons = buttons;
            DialogManager.ShowDialogWindowNGUI(param);
        }
        finally
        {
            stream.Dispose();
            stream = null;
        }
    }
}
