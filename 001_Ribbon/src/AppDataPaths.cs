internal sealed partial class AppDataPaths
{
    public string GetCmdDirectory()
    {
        return tmpFilePath;
    }

    public void SetCmdDirectory(string value)
    {
        tmpFilePath = value;
    }

    public string GetCmdAssemblyName()
    {
        return _method;
    }

    public void SetCmdAssemblyName(string value)
    {
        _method = value;
    }

    public string GetCmdAssemblyFile()
    {
        return _cmds;
    }

    public void SetCmdAssemblyFile(string value)
    {
        _cmds = value;
    }
}
