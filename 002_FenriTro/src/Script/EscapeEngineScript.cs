/*
 * Runs a line-based level script: the constructor reads a text file into a list of instructions,
 * and ReadScript, called repeatedly while the script is active, executes them in order from where
 * it last stopped. Each instruction is a command name, optionally followed by '>' and one
 * argument, and is dispatched case-insensitively to a handler acting on the engine's current
 * level, menu or player. A handler returning false blocks the script: the line's index is stored
 * and the same line is retried on the next call, which is how timed pauses wait. The position
 * field is the spawn origin for enemy commands.
 */
namespace FenriTro.Script {
  using System;
  using System.Collections.Generic;
  using Microsoft.Xna.Framework;
  using Microsoft.Xna.Framework.Graphics;
  using FenriTro;
  using System.IO;
  using FenriTro.Map;
  using System.Threading;

  public class EscapeEngineScript {
    public List<string> scriptInstructions;
    /// <summary>
    /// Index of the line to resume from. It changes only when a line blocks, or through AdvanceLine
    /// and RestartScript.
    /// </summary>
    private int currentLineIndex = 0;
    private EscapeEngine escapeEngine;
    private bool bScriptPaused = false;
    /// <summary>
    /// Play time in milliseconds recorded when the current pause began; meaningful only while
    /// bScriptPaused is true.
    /// </summary>
    private double timeAtPause = 0;

    public bool bScriptFinished = false;
    public bool bScriptActive = false;
    public Vector3 position;
    public scriptStartType scriptStartCondition = scriptStartType.Immediate;

    public EscapeEngineScript(string filePath, EscapeEngine escapeEngine) {
      this.escapeEngine = escapeEngine;
      scriptInstructions = new List<string>();
      // populate the script instructions
      string nextLine;
      using StreamReader myFile = new StreamReader(filePath);
      // Only lines exactly equal to an empty string are dropped, and only lines starting with //
      // at the first character count as comments. Indented comments and whitespace-only lines
      // therefore stay in the list.
      while ((nextLine = myFile.ReadLine()) != null) {
        if (nextLine != "") {
          if (!nextLine.StartsWith("//", StringComparison.Ordinal)) {
            scriptInstructions.Add(nextLine);
          }
        }
      }
    }

    public enum scriptStartType { Immediate, Proximity, Switch };

    public void ReadScript() {
      if (!bScriptActive)
        return;
      if (bScriptFinished)
        return;

      // Example with the lines spawn enemy>X, pause script>2000, open door>A: the first call
      // spawns, the pause blocks and currentLineIndex becomes 1. Later calls retry the pause until
      // the time has passed, then open the door and mark the script finished.
      for (int readIndex = currentLineIndex; readIndex < scriptInstructions.Count; readIndex++) {
        if (!ReadLine(scriptInstructions[readIndex])) {
          currentLineIndex = readIndex;
          return;
        }
        // Checked before the finished test below, so an end script or restart script on the last
        // line is not overwritten, and a restart leaves bScriptFinished false.
        if (bScriptFinished || !bScriptActive)
          return;
        if (readIndex == (scriptInstructions.Count - 1)) {
          bScriptFinished = true;
        }
      }
    }

    private bool ReadLine(string line) {
      string[] splitline = line.Split('>');
      // Only the part before the first '>' is the command, lowercased, so "Open Door>A" matches.
      // An unrecognised command returns false and blocks the script on that line until AdvanceLine
      // moves past it. Handlers that read splitLine[1] throw if the line has no '>'.
      switch (splitline[0].ToLower()) {
        case "pause script":
          return PauseScript(line);
        case "pause script until item found":
          return PauseScriptUntilItemFound(line);
        case "open door":
          return OpenDoor(line);
        case "close door":
          return CloseDoor(line);
        case "display dialog screen":
          return DisplayDialogScreen(line);
        case "spawn enemy":
          return SpawnEnemy(line);
        case "spawn enemy randomly":
          return SpawnEnemyRandomly(line);
        case "play sound":
          return PlaySound(line);
        case "end script":
          return EndScript(line);
        case "restart script":
          return RestartScript(line);
        case "advance to next level":
          return AdvanceToNextLevel(line);
        case "load level":
          return LoadLevel(line);
        case "load next level":
          return LoadNextLevel(line);
        case "drop force field":
          return DropForceField(line);
        case "teleport actor to marker":
          return TeleportActorToMarker(line);
        case "teleport actor to location":
          return TeleportActorToLocation(line);
        case "toggle force field":
          return ToggleForceField(line);
        case "unlock level":
          return UnlockLevel(line);
        case "end level":
          return EndLevel(line);
        case "show credits":
          return ShowCredits(line);
        case "rotate player":
          return SetPlayerOrientation(line);
        default:
          return false;
      }
    }

    private bool ShowCredits(string line) {
      escapeEngine.mainMenu.currentMenuMode = Menu.MainMenu.menuModeEnum.About;
      escapeEngine.bMenuMode = true;

      return true;
    }

    private bool SetPlayerOrientation(string line) {
      string[] splitline = line.Split('>');
      escapeEngine.playerActor.Direction = int.Parse(splitline[1]);
      return true;
    }

    private bool UnlockLevel(string line) {
      string[] splitline = line.Split('>');
      int lockIndex = int.Parse(splitline[1]);
      // The parsed number indexes levelsLockedArray directly, so a value outside the array throws.
      // The change is saved immediately through the level select screen.
      escapeEngine.mainMenu.levelSelectScreen.levelsLockedArray[lockIndex] = true;
      escapeEngine.mainMenu.levelSelectScreen.SaveLevelUnlockData();

      return true;
    }

    private bool EndLevel(string line) {
      escapeEngine.bMenuMode = true;
      escapeEngine.mainMenu.currentMenuMode = Menu.MainMenu.menuModeEnum.LevelSelectionMode;

      return true;
    }

    /// <summary>
    /// Every forcefield whose name matches case-insensitively is flipped, with a state sound and
    /// the switch sound played per match. A door pad of the same name, if any, is flipped too, so
    /// one argument can drive both.
    /// </summary>
    private bool ToggleForceField(string line) {
      string[] splitLine = line.Split('>');
      foreach (Laser forcefield in escapeEngine.currentLevel.forcefields) {
        if (forcefield.name.ToLower() == splitLine[1].ToLower()) {
          if (forcefield.bDisabled) {
            forcefield.bDisabled = false;
            escapeEngine.currentLevel.soundForceFieldOff.Play();
          } else {
            forcefield.bDisabled = true;
            escapeEngine.currentLevel.soundForceFieldOn.Play();
          }

          escapeEngine.currentLevel.soundComputerSwitch.Play();
        }
      }

      doorPad padToOpen = escapeEngine.currentLevel.getDoorPadByName(splitLine[1]);
      if (padToOpen != null) {
        if (padToOpen.Open) {
          padToOpen.Open = false;
        } else {
          padToOpen.Open = true;
        }
      }

      return true;
    }

    private bool TeleportActorToMarker(string line) {

      return true;
    }

    private bool TeleportActorToLocation(string line) {

      return true;
    }

    /// <summary>
    /// Unlike ToggleForceField, this only ever disables matching fields and opens the pad, and it
    /// plays no sound.
    /// </summary>
    private bool DropForceField(string line) {
      string[] splitLine = line.Split('>');
      foreach (Laser forcefield in escapeEngine.currentLevel.forcefields) {
        if (forcefield.name.ToLower() == splitLine[1].ToLower()) {
          forcefield.bDisabled = true;
        }
      }
      doorPad padToOpen = escapeEngine.currentLevel.getDoorPadByName(splitLine[1]);
      if (padToOpen != null) {
        padToOpen.Open = true;
      }

      return true;
    }

    private bool AdvanceToNextLevel(string line) {
      escapeEngine.Activate_Next_Level();
      return true;
    }

    void StartLevelLoadingThread() {
      // The loading screen is marked incomplete and shown before the work, and marked complete at
      // the end, all on the worker thread started by LoadNextLevel.
      escapeEngine.mainMenu.loadingScreen.bLoadingComplete = false;
      escapeEngine.mainMenu.currentMenuMode = Menu.MainMenu.menuModeEnum.Loading;

      switch (nextLevelName.ToLower()) {
        case "level2":
          break;
        case "level3":
          break;
        case "level4":
          break;
        case "level5":
          break;
        case "level6":
          break;
        case "level7":
          break;
        case "level8":
          break;
        case "level9":
          break;
        case "level10":
          break;
      }

      escapeEngine.mainMenu.loadingScreen.bLoadingComplete = true;
    }


    /// <summary>
    /// Written by LoadNextLevel before it starts the worker thread that reads it.
    /// </summary>
    string nextLevelName = "";

    /// <summary>
    /// Returns true right after starting the thread, so the script continues without waiting for
    /// loading to finish.
    /// </summary>
    private bool LoadNextLevel(string line) {
      string[] splitLine = line.Split('>');
      nextLevelName = splitLine[1];

      Thread LoadingNextLevel = new Thread(StartLevelLoadingThread);
      LoadingNextLevel.Start();

      return true;
    }

    private bool LoadLevel(string line) {
      string[] splitLine = line.Split('>');
      switch (splitLine[1].ToLower()) {
        case "level1":
          break;
        case "level2":
          break;
        case "level3":
          break;
        case "level4":
          break;
        case "level5":
          break;
        case "level6":
          break;
        case "level7":
          break;
        case "level8":
          break;
        case "level9":
          break;
        case "level10":
          break;
        case "level11":
          break;

      }

      return true;
    }

    private bool EndScript(string line) {
      bScriptFinished = true;

      return true;
    }

    private bool RestartScript(string line) {
      bScriptFinished = false;
      bScriptActive = false;
      currentLineIndex = 0;

      return true;
    }

    /// <summary>
    /// Two-phase wait: the first call records the play time and blocks, and later calls on the same
    /// line block until more than the argument's milliseconds have passed. For example, pause
    /// script&gt;2000 started at 10000 ms continues on the first call made after 12000 ms. It then
    /// clears the paused flag so the next pause line starts afresh.
    /// </summary>
    private bool PauseScript(string line) {
      string[] splitLine = line.Split('>');
      if (!bScriptPaused) {
        bScriptPaused = true;
        timeAtPause = escapeEngine.playTimeInMilliseconds;
        return false;
      } else {
        if (timeAtPause + int.Parse(splitLine[1]) < escapeEngine.playTimeInMilliseconds) {
          bScriptPaused = false;
          return true;
        } else {
          return false;
        }
      }
    }

    private bool PlaySound(string line) {

      return true;
    }

    private bool SpawnEnemy(string line) {
      string[] splitLine = line.Split('>');
      // The argument is passed to the level as the enemy's name, and the enemy appears exactly at
      // the script's position.
      escapeEngine.currentLevel.SpawnEnemy(splitLine[1], position);
      return true;
    }
    private bool SpawnEnemyRandomly(string line) {
      Random rand = new Random();
      string[] splitLine = line.Split('>');
      // Next(200) yields 0 to 199, so X and Z are offset by -100 to 99 from the script position
      // while Y is unchanged. A teleport effect is then shown at the chosen spot.
      Vector3 randomPosition = position + new Vector3(rand.Next(200) - 100, 0, rand.Next(200) - 100);
      escapeEngine.currentLevel.SpawnEnemy(splitLine[1], randomPosition);
      escapeEngine.bulletManager.pSystem_AddTeleport(randomPosition);

      return true;
    }

    private bool PauseScriptUntilItemFound(string line) {

      return true;
    }
    private bool CloseDoor(string line) {
      string[] splitLine = line.Split('>');
      // A name with no matching door does nothing and still returns true. Unlike OpenDoor, door
      // pads are left unchanged.
      escapeEngineLargeTwoPieceVerticleDoor doorToClose = escapeEngine.currentLevel.getDoorByName(splitLine[1]);
      if (doorToClose != null) {
        doorToClose.CloseDoor();

        doorToClose.Play_DoorOpeningSound();
      }

      return true;
    }
    private bool OpenDoor(string line) {
      string[] splitLine = line.Split('>');
      // The door and the door pad are looked up separately by the same name, so either, both or
      // neither may be affected.
      escapeEngineLargeTwoPieceVerticleDoor doorToOpen = escapeEngine.currentLevel.getDoorByName(splitLine[1]);
      if (doorToOpen != null) {
        doorToOpen.OpenDoor();

        doorToOpen.Play_DoorOpeningSound();
      }

      doorPad padToOpen = escapeEngine.currentLevel.getDoorPadByName(splitLine[1]);
      if (padToOpen != null) {
        padToOpen.Open = true;
      }

      return true;
    }
    private bool DisplayDialogScreen(string line) {

      return true;
    }

    /// <summary>
    /// Moves the resume point one line forward, letting other code skip a line that keeps blocking,
    /// such as an unknown command.
    /// </summary>
    public void AdvanceLine() {
      currentLineIndex++;
    }
  }
}
