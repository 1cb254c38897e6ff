/*
 * Keeps one flag for each of nine slots. FreshGame sets the flag at index 0 to true and the other
 * eight to false.
 */
namespace FenriTro.Save
{
    public class SaveGameData
    {
        /// <summary>
        /// A new instance holds nine false flags until FreshGame runs.
        /// </summary>
        public bool[] levelsLockedArray = new bool[9];

        public void FreshGame()
        {
            levelsLockedArray[0] = true; //all levels default to locked, except the first
            levelsLockedArray[1] = false;
            levelsLockedArray[2] = false;
            levelsLockedArray[3] = false;
            levelsLockedArray[4] = false;
            levelsLockedArray[5] = false;
            levelsLockedArray[6] = false;
            levelsLockedArray[7] = false;
            levelsLockedArray[8] = false;
        }
    }
}
