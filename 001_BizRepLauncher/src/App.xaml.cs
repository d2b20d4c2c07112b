namespace BizRepLauncher
{
    public partial class App
    {
    }
}
