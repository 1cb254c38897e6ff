/*
 * Plain record for one screen as ScreenReader fills it: a mesh name, the render target width and
 * height, four key-required flags, and up to four door names, each paired with a default position
 * flag.
 */
namespace FenriTro.Script
{
    public class ScreenInformation
    {
        public string ScreenMeshName;
        public int RenderTargetWidth;
        public int RenderTargetHeight;

        public bool RedKeyRequired;
        public bool BlueKeyRequired;
        public bool YellowKeyRequired;
        public bool GreenKeyRequired;

        public string DoorName1;
        public string DoorName2;
        public string DoorName3;
        public string DoorName4;
        public bool DefaultDoorPosition1;
        public bool DefaultDoorPosition2;
        public bool DefaultDoorPosition3;
        public bool DefaultDoorPosition4;
    }
}
