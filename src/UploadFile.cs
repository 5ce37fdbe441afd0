/*
 * Holds an uploaded file's name and bytes, and hands itself to a close callback when it is closed
 * or disposed.
 */
namespace Sysato.AspNetCore.WebConsole;

public class UploadFile : IDisposable
{
    private readonly Action<UploadFile> _closeHandler;

    public string FileName { get; set; }

    public byte[] Bytes { get; set; }

    public UploadFile(Action<UploadFile> closeHandler)
    {
        _closeHandler = closeHandler;
    }

    public void Close() => _closeHandler(this);

    public void Dispose()
    {
        Dispose(true);
    }

    private void Dispose(bool disposing)
    {
        if (disposing)
        {
            GC.SuppressFinalize(this);
        }
        // Dispose always calls Close, so calling both runs the handler twice.
        Close();
    }
}
