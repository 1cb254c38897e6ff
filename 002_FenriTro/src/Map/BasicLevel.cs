using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using BEPUphysics.DataStructures;
using FenriTro.Actors;
using FenriTro.Script;

namespace FenriTro.Map
{
    /// <summary>
    /// One loaded level: its scripts, force fields, doors, door pads and pills, read from the
    /// level's models and data files.
    /// </summary>
    public class BasicLevel
    {
        public EscapeEngine escapeEngine;
        public string levelFolder;
        public Model testBox;
        public EscapeEngineScriptManager scriptManager;

        public List<BasicPill> pills = new List<BasicPill>();
        public List<Laser> forcefields = new List<Laser>();
        public List<escapeEngineLargeTwoPieceVerticleDoor> doors = new List<escapeEngineLargeTwoPieceVerticleDoor>();
        public List<doorPad> doorPads = new List<doorPad>();

        public SoundEffect soundForceFieldOn;
        public SoundEffect soundForceFieldOff;
        public SoundEffect soundComputerSwitch;

        /// <summary>
        /// Meshes of the loaded level models are named for what they are: "laserNAME" is a force
        /// field, "doorpadNAME" a door pad and "doorNAME" a door, each known by NAME.
        /// </summary>
        public void readforcefields()
        {
            foreach (Model model in escapeEngine.escapeEngineRenderer.models)
            {
                Matrix[] bones = new Matrix[model.Bones.Count];
                model.CopyAbsoluteBoneTransformsTo(bones);
                foreach (ModelMesh mesh in model.Meshes)
                {
                    string meshName = mesh.Name ?? "";
                    Matrix world = bones[mesh.ParentBone.Index];
                    if (meshName.StartsWith("laser", StringComparison.OrdinalIgnoreCase))
                    {
                        forcefields.Add(new Laser(mesh, world));
                    }
                    else if (meshName.StartsWith("doorpad", StringComparison.OrdinalIgnoreCase))
                    {
                        doorPad pad = new doorPad();
                        pad.Name = meshName.Substring(7);
                        var indices = new List<int>();
                        TriangleMesh.AddMesh(mesh, world, pad.verticies, indices);
                        for (int i = 0; i + 2 < indices.Count; i += 3)
                            pad.triangles.Add(new doorPad.Triangle(indices[i], indices[i + 1], indices[i + 2]));
                        pad.vertexCount = pad.verticies.Count;
                        pad.indexCount = indices.Count;
                        doorPads.Add(pad);
                    }
                    else if (meshName.StartsWith("door", StringComparison.OrdinalIgnoreCase))
                    {
                        doors.Add(new escapeEngineLargeTwoPieceVerticleDoor(escapeEngine, world, meshName.Substring(4)));
                    }
                }
            }
            soundForceFieldOn = escapeEngine.Content.Load<SoundEffect>("Audio/Sounds/long_whoosh_01");
            soundForceFieldOff = escapeEngine.Content.Load<SoundEffect>("Audio/Sounds/long_whoosh_01");
            soundComputerSwitch = escapeEngine.Content.Load<SoundEffect>("Audio/Menu Sounds/ScrollE");
        }

        public void readScriptEvents()
        {
            readScriptEvents(levelFolder + "scriptevents.txt");
        }

        /// <summary>
        /// Each line is "script file, start type, x, y, z": the file in the level folder, the
        /// start type by name (Immediate, Proximity or Switch) and where the script acts.
        /// </summary>
        public void readScriptEvents(string filePath)
        {
            string s;
            using (StreamReader sr = new StreamReader(filePath))
            {
                while ((s = sr.ReadLine()) != null)
                {
                    if (s != "" && !s.StartsWith("//", StringComparison.Ordinal))
                    {
                        string[] words = s.Split(',');
                        var startType = (EscapeEngineScript.scriptStartType)Enum.Parse(typeof(EscapeEngineScript.scriptStartType), words[1].Trim(), true);
                        EscapeEngineScript script = scriptManager.AddScript(levelFolder + words[0].Trim(), startType);
                        script.position = new Vector3(floatParse(words[2]), floatParse(words[3]), floatParse(words[4]));
                    }
                }
            }
        }

        float floatParse(string inputString)
        {
            return Convert.ToSingle(inputString, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The level has no button helpers to place.
        /// </summary>
        public void SetupButtonHelpers()
        {
        }

        public void SpawnEnemy(string typeName, Vector3 position)
        {
            BasicActor enemy = new BasicActor(escapeEngine);
            enemy.setActorType(escapeEngine.actorManager.getActorTypeByName(typeName));
            enemy.Name = typeName;
            enemy.Position = position;
            enemy.aiControlled = true;
            enemy.myBrain = new EscapeEngineRobotAI(escapeEngine, enemy);
            escapeEngine.actorManager.addNewActor(enemy);
        }

        public escapeEngineLargeTwoPieceVerticleDoor getDoorByName(string name)
        {
            return doors.Find(door => door.name == name);
        }

        public doorPad getDoorPadByName(string name)
        {
            return doorPads.Find(pad => pad.Name == name);
        }

        /// <summary>
        /// The level sets no lighting of its own on the actors' effect.
        /// </summary>
        public void updateEffect(Effect effect)
        {
        }
    }
}
