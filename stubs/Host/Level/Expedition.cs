// Stand-in for the host: the game's expedition data (Expedition) that the plugins name.
namespace Expedition
{
    public enum SubComplex { All, Lab, DataCenter, Refinery, Storage, DigSite, Floodways, Gardens, None }
}
