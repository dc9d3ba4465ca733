// Stand-in for the DarkTonic Master Audio package: the scripts only name its namespace.
namespace DarkTonic.MasterAudio
{
}
