// The DarkTonic.MasterAudio namespace: a script imports it and calls nothing in it.
namespace DarkTonic.MasterAudio
{
    public class MasterAudio { }
}
