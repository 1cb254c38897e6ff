/*
 * Keeps a list of timed gamepad rumble events, applies them to the controlling player's pad on
 * each Update, and switches the motors off once no event is still running. AddVibrationEvent
 * stamps the start time from the GameTime saved by the latest Update, so Update must have run at
 * least once first. Lengths are in milliseconds because they are added to TotalMilliseconds.
 */
namespace FenriTro.Actors {
  using System.Collections.Generic;
  using Microsoft.Xna.Framework;
  using Microsoft.Xna.Framework.Graphics;
  using FenriTro;
  using Microsoft.Xna.Framework.Input;

  public class BasicVibrator {
    public EscapeEngine escapeEngine;
    private GameTime gameTime;

    public BasicVibrator(EscapeEngine escapeEngine) {
      this.escapeEngine = escapeEngine;
    }

    public class vibrationEvent {
      public float Lstrength, Rstrength;
      public double length;
      public double startTime;
      public bool deadEvent;
    }

    List<vibrationEvent> vibrations = new List<vibrationEvent>();


    public void AddVibrationEvent(float Lstrength, float Rstrength, double length) {
      vibrationEvent vib = new vibrationEvent();
      vib.Lstrength = Lstrength;
      vib.Rstrength = Rstrength;
      vib.length = length;
      vib.startTime = gameTime.TotalGameTime.TotalMilliseconds;
      vibrations.Add(vib);
    }

    public void Update(GameTime gameTime) {
      this.gameTime = gameTime;
      // When several events are live, each SetVibration call overwrites the previous one, so the
      // last live event in the list decides the strength.
      foreach (vibrationEvent vibrate in vibrations) {
        if (!vibrate.deadEvent) {
          if ((vibrate.startTime + vibrate.length) > gameTime.TotalGameTime.TotalMilliseconds)
            GamePad.SetVibration(escapeEngine.mainMenu.identifyControler.controllingPlayer, vibrate.Lstrength, vibrate.Rstrength);
          else {
            vibrate.deadEvent = true;
          }
        }
      }

      if (!vibrations.Exists(v => !v.deadEvent))
        GamePad.SetVibration(escapeEngine.mainMenu.identifyControler.controllingPlayer, 0.0f, 0.0f);
    }

    /// <summary>
    /// Walks backwards so that removing an entry does not shift entries not yet visited.
    /// </summary>
    private void CleanUp() {
      for (int ic = vibrations.Count - 1; ic >= 0; ic--) {
        if (vibrations[ic].deadEvent)
          vibrations.Remove(vibrations[ic]);
      }
    }

  }
}
