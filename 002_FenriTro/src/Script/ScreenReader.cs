/*
 * Parses a text file of screen definitions into ScreenInformation records and appends them to
 * screens. ReadScreenFile walks the file line by line and skips blank lines and lines starting
 * with "//". A "screenname" line starts a new record, an "endscreen" line adds the current record,
 * and every other line goes to ReadLine to set one field. Records build up across calls, so
 * reading two files gives one combined list.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace FenriTro.Script
{
    public class ScreenReader
    {
        public List<ScreenInformation> screens = new List<ScreenInformation>();
        public void ReadScreenFile(string filePath)
        {
            string line;

            using StreamReader fileIn = new StreamReader(filePath); //open the file with a stream reader.
            // Fields read before the first "screenname" line go into this object, which is kept
            // only if an "endscreen" follows. A record with no closing "endscreen" is never added,
            // and a second "endscreen" adds the same object again.
            ScreenInformation screenInfo = new ScreenInformation();
            while ((line = fileIn.ReadLine()) != null)
            {
                //check for blank lines and comments
                if (line != "")
                {
                    if (!line.StartsWith("//"))
                    {
                        //read a new level and add to the list
                        if (line.StartsWith("screenname"))
                        {
                            screenInfo = new ScreenInformation(); //create a new level
                            ReadLine(screenInfo, line); //add data to the level
                        }
                        else if (line.StartsWith("endscreen")) //end of the level!
                        {
                            screens.Add(screenInfo);
                        }
                        else
                        {
                            ReadLine(screenInfo, line); //normal read, likely part of a stream
                        }
                    }
                }
            }
        }

        private void ReadLine(ScreenInformation info, string line)
        {
            // Keys and values are separated by '>'. For example, "rendertargetwidth>512" sets
            // RenderTargetWidth to 512, and "doorname2>DoorB>true" sets DoorName2 to DoorB and
            // DefaultDoorPosition2 to true. Only the key is lowercased, and an unknown key is
            // ignored. A missing value, or one that int.Parse or bool.Parse rejects, throws and
            // ends the read.
            string[] tokens = line.Split('>');
            switch (tokens[0].ToLower())
            {
                case "screenname":
                    info.ScreenMeshName = tokens[1];
                    break;
                case "rendertargetwidth":
                    info.RenderTargetWidth = int.Parse(tokens[1]);
                    break;
                case "rendertargetheight":
                    info.RenderTargetHeight = int.Parse(tokens[1]);
                    break;
                case "redkeyrequired":
                    info.RedKeyRequired = bool.Parse(tokens[1]);
                    break;
                case "bluekeyrequired":
                    info.BlueKeyRequired = bool.Parse(tokens[1]);
                    break;
                case "yellowkeyrequired":
                    info.YellowKeyRequired = bool.Parse(tokens[1]);
                    break;
                case "greenkeyrequired":
                    info.GreenKeyRequired = bool.Parse(tokens[1]);
                    break;
                case "doorname1":
                    info.DoorName1 = tokens[1];
                    info.DefaultDoorPosition1 = bool.Parse(tokens[2]);
                    break;
                case "doorname2":
                    info.DoorName2 = tokens[1];
                    info.DefaultDoorPosition2 = bool.Parse(tokens[2]);
                    break;
                case "doorname3":
                    info.DoorName3 = tokens[1];
                    info.DefaultDoorPosition3 = bool.Parse(tokens[2]);
                    break;
                case "doorname4":
                    info.DoorName4 = tokens[1];
                    info.DefaultDoorPosition4 = bool.Parse(tokens[2]);
                    break;
            }
        }
    }
}
