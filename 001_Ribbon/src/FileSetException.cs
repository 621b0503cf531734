internal sealed partial class FileSetException
{
    public void SetFileInfo(System.IO.FileInfo[] value)
    {
        fileInfo = value;
    }
}
