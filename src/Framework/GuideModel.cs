/*
 * Tracks onboarding state, meaning whether the game is opening for the first time and which guide
 * ids are done; values load from GuideData, ReSet clears them and IsCompletedGuid queries them.
 */
using System.Collections.Generic;

namespace Framework
{
    public class GuideModel : IModel
    {
        public bool isFirstOpeningGame = true;
        public List<int> completedGuides = new List<int>();

        public void Init(ISaveData saveData = null)
        {
            // Input that is not GuideData leaves current values untouched.
            if (!(saveData is GuideData data))
            {
                return;
            }
            this.isFirstOpeningGame = data.isFirstOpeningGame;
            if(data.completedGuides != null)
            {
                this.completedGuides = data.completedGuides;
            }
        }
        public void ReSet()
        {
            isFirstOpeningGame = true;
            completedGuides.Clear();
        }
        
        public bool IsCompletedGuid(int id)
        {
            return completedGuides.Contains(id);
        }
    }
}
