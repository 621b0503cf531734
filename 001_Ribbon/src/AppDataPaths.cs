internal sealed partial class AppDataPaths
{
    public string GetCmdDirectory()
    {
        return cmdDirectory;
    }

    public void SetCmdDirectory(string value)
    {
        cmdDirectory = value;
    }

    public string GetCmdAssemblyName()
    {
        return cmdAssemblyName;
    }

    public void SetCmdAssemblyName(string value)
    {
        cmdAssemblyName = value;
    }

    public string GetCmdAssemblyFile()
    {
        return cmdAssemblyFile;
    }

    public void SetCmdAssemblyFile(string value)
    {
        cmdAssemblyFile = value;
    }
}
