/*
 * Keeps a ten-place table of player names and scores as XML in the application's isolated storage.
 * The constructor either seeds and writes a default table or reads the stored one into data.
 * SaveHighScore then ranks the engine's current countdown against that table, shifts lower entries
 * down and rewrites the whole file. Index 0 holds the highest score.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;

namespace FenriTro.Highscore
{
    public class EscapeHighscore2
    {
        /// <summary>
        /// Filled by the constructor; SaveHighScore edits its arrays in place and writes it back.
        /// </summary>
        public HighScoreData data;
        private EscapeEngine escapeEngine;

        public string fullpath;
        public string HighScoresFilename = "highscores.dat";

        public EscapeHighscore2(EscapeEngine escapeEngine, string filePath)
        {
            this.escapeEngine = escapeEngine;
            fullpath = filePath;

            using (IsolatedStorageFile iso = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!iso.FileExists(fullpath))
                {
                    // Only the first slot holds a real entry; the other nine are blank with score
                    // 0, so any run of zero or more seconds can claim one.
                    data = new HighScoreData(10);
                    data.PlayerName[0] = "Speedrunner";
                    data.Score[0] = 289.742f;
                    data.PlayerName[1] = " ";
                    data.Score[1] = 0f;
                    data.PlayerName[2] = " ";
                    data.Score[2] = 0f;
                    data.PlayerName[3] = " ";
                    data.Score[3] = 0f;
                    data.PlayerName[4] = " ";
                    data.Score[4] = 0f;
                    data.PlayerName[5] = " ";
                    data.Score[5] = 0f;
                    data.PlayerName[6] = " ";
                    data.Score[6] = 0f;
                    data.PlayerName[7] = " ";
                    data.Score[7] = 0f;
                    data.PlayerName[8] = " ";
                    data.Score[8] = 0f;
                    data.PlayerName[9] = " ";
                    data.Score[9] = 0f;

                    SaveHighScores(data, HighScoresFilename);
                }
                else
                {
                    LoadHighScores();
                }
            }


        }


        #region Saving and Loading

        public static void SaveHighScores(HighScoreData data, string filename)
        {
            using (IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // FileMode.Create replaces any existing file, so each save writes the full table.
                using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(filename, FileMode.Create,
                        isolatedStorage))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(HighScoreData));
                    serializer.Serialize(stream, data);
                }
            }
        }

        public void LoadHighScores()
        {
            using (IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(HighScoresFilename, FileMode.Open,
                        isolatedStorage))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(HighScoreData));
                    data = (HighScoreData)serializer.Deserialize(stream);
                }
            }
        }

        public void SaveHighScore()
        {
            int ibreak = -1;

            // Walking upward and overwriting ibreak leaves it at the highest slot the run's
            // seconds match or beat; for example 120000 ms against 289.742, 0, ... gives 120 >= 0
            // at slots 9 to 1 and fails at 0, so ibreak is 1.
            for (int i = data.Count - 1; i > -1; i--)
            {
               if (escapeEngine.playCountDown / 1000d >= data.Score[i])
                {
                    ibreak = i;
                }
            }

            // If ibreak stays -1 the run beat no entry and nothing is saved.
            if (ibreak > -1)
            {
                // Moves each entry from ibreak downward one place; the old last entry is lost.
                for (int i = data.Count - 1; i > ibreak; i--)
                {
                    data.PlayerName[i] = data.PlayerName[i - 1];
                    data.Score[i] = data.Score[i - 1];
                }

                data.PlayerName[ibreak] = escapeEngine.playerName;
                // The countdown is cast to int before dividing, so the stored seconds come from
                // whole milliseconds.
                data.Score[ibreak] = (int)escapeEngine.playCountDown / 1000f;
                SaveHighScores(data, HighScoresFilename);
            }
        }

        #endregion

        #region Nested Type: HighScoreData

        /// <summary>
        /// Parallel arrays indexed by rank; Count must match their lengths because SaveHighScore
        /// loops on it.
        /// </summary>
        public struct HighScoreData
        {
            public string[] PlayerName;
            public float[] Score;
            public int Count;

            public HighScoreData(int count)
            {
                PlayerName = new string[count];
                Score = new float[count];
                Count = count;
            }
        }

        #endregion
    }
}
