/*
 * Supplies fixed 3D locations for numbered scenes and maps a global, 1-based position index onto
 * those scenes. Constructing or loading fills the ArrayList with one scene's Vector3 entries. The
 * counting helpers probe scenes from 1 upward until loading fails, building a fresh provider per
 * scene and summing their counts. Scenes 1 to 4 hold 7, 10, 8 and 6 locations, so global positions
 * run 1 to 31 with running totals 7, 17, 25 and 31.
 */
using System.Collections;
using Microsoft.DirectX;

namespace TalbeRel.NelementsSystem.Presentation
{
    public struct NelementLocationsInformationProvider
    {
        public ArrayList nelementLocations;
        
        public NelementLocationsInformationProvider(int sceneNumber)
        {
            // The list must exist before loading so that Clear and Add have a target, and a struct
            // constructor must assign every field.
            nelementLocations = new ArrayList();
            // The result is ignored, so an unsupported scene number leaves the list empty and the
            // count reads 0.
            LoadNelementLocationData(sceneNumber);
        }

        /// <summary>
        /// Replaces the list with the chosen scene's locations and returns true; any other scene
        /// number returns false and leaves the list as it was.
        /// </summary>
        public bool LoadNelementLocationData(int sceneNumber)
        {
            switch (sceneNumber)
            {
                case 1:
                    // Clearing first makes a reload replace the previous scene's entries rather
                    // than append to them.
                    nelementLocations.Clear();
                    nelementLocations.Add(new Vector3(-5, -2, -2));
                    nelementLocations.Add(new Vector3(-3.5f, -0.5f, 1));
                    nelementLocations.Add(new Vector3(-2, 1, 4));
                    nelementLocations.Add(new Vector3(1, 2, 5));
                    nelementLocations.Add(new Vector3(4, 1, 3));
                    nelementLocations.Add(new Vector3(4, -2, 0));
                    nelementLocations.Add(new Vector3(0, -3, -2));
                    return true;
                case 2:
                    nelementLocations.Clear();
                    nelementLocations.Add(new Vector3(-2, -2, -2));
                    nelementLocations.Add(new Vector3(-3, -3, -3));
                    nelementLocations.Add(new Vector3(-5, -2, -2));
                    nelementLocations.Add(new Vector3(-5, 0, 0));
                    nelementLocations.Add(new Vector3(-1, 2, 0));
                    nelementLocations.Add(new Vector3(1, 2, 0));
                    nelementLocations.Add(new Vector3(2, 1, 0));
                    nelementLocations.Add(new Vector3(-1, -1, 0));
                    nelementLocations.Add(new Vector3(3, -1, 0));
                    nelementLocations.Add(new Vector3(3, -2, 0));
                    return true;
                case 3:
                    nelementLocations.Clear();
                    nelementLocations.Add(new Vector3(0, -3, -2));
                    nelementLocations.Add(new Vector3(-2, -2, -2));
                    nelementLocations.Add(new Vector3(-2, -1, -1));
                    nelementLocations.Add(new Vector3(-2, 0, -1));
                    nelementLocations.Add(new Vector3(-2, 1, -1));
                    nelementLocations.Add(new Vector3(2, 0, -1));
                    nelementLocations.Add(new Vector3(2, -1, - 2));
                    nelementLocations.Add(new Vector3(2, -2, - 2));
                    return true;
                case 4:
                    nelementLocations.Clear();
                    nelementLocations.Add(new Vector3(0, -3, -2));
                    nelementLocations.Add(new Vector3(-3, -2, -2));
                    nelementLocations.Add(new Vector3(-3, 0, -1));
                    nelementLocations.Add(new Vector3(0, 1, -1));
                    nelementLocations.Add(new Vector3(3, 0, -1));
                    nelementLocations.Add(new Vector3(3, -2, - 2));
                    return true;
                default:
                    return false;
            }
        }

        public int MaximumAvailablePositionsInScene
        {
            get
            {
                return nelementLocations.Count;
            }
        }
        /// <summary>
        /// This and CurrentNelementLocation return fixed points that do not depend on the loaded
        /// scene.
        /// </summary>
        public Vector3 AddNelementIconLocation
        {
            get
            {
                return new Vector3(-3, 4, -7f);
            }
        }
        public Vector3 CurrentNelementLocation
        {
            get
            {
                return new Vector3(0, 6, 0);
            }
        }
        /// <summary>
        /// Takes a 1-based index within the loaded scene, so 1 reads element 0; an index below 1 or
        /// above the count makes the ArrayList throw ArgumentOutOfRangeException.
        /// </summary>
        public Vector3 GetNelementLocationInfoWithinScene(int positionIndex)
        {
            return (Vector3)nelementLocations[positionIndex - 1];
        }

        /// <summary>
        /// Walks the running totals 7, 17, 25, 31: index 8 exceeds 7 but not 17, so scene 2 is
        /// returned; an index above 31 returns -1, and 0 or below returns 1.
        /// </summary>
        public int NelementPositionXIsInWhichSceneNumber(int nelementPositionIndex)
        {
            int lastSupportedScene = GetTheLastSupportedSceneNumber();
            int currentScene = -1;
            int total = 0;
            for (currentScene = 1; currentScene <= lastSupportedScene; currentScene++)
            {
                // A fresh provider is counted for each scene, so this instance's loaded list is
                // never changed.
                total += new NelementLocationsInformationProvider(currentScene).MaximumAvailablePositionsInScene;
                if (nelementPositionIndex <= total)
                    return currentScene;
            }
            return -1;
        }

        private int GetTheLastSupportedSceneNumber()
        {
            int lastSceneSuccessfulNumber = 0;
            int tentativeScene = 0;

            // Built with scene 0, which loads nothing, it serves only as a probe; the
            // pre-increment makes scene 1 the first tried, and with scenes 1 to 4 the loop stops
            // at 5 and returns 4.
            NelementLocationsInformationProvider nelementLocations
                = new NelementLocationsInformationProvider(tentativeScene);

            while (nelementLocations.LoadNelementLocationData(++tentativeScene))
            {
                lastSceneSuccessfulNumber = tentativeScene;
            }

            return lastSceneSuccessfulNumber;
        }
        /// <summary>
        /// Sums the count of every supported scene, which is 31 with the current data.
        /// </summary>
        public int GetTheLastSupportedNelementPositionOverall()
        {
            int total = 0;
            int lastedSupportedSceneNumber = GetTheLastSupportedSceneNumber();
            for (int i = 1; i <= lastedSupportedSceneNumber; i++)
            {
                total += new NelementLocationsInformationProvider(i).MaximumAvailablePositionsInScene;
            }

            return total;
        }
        /// <summary>
        /// Returns the lowest global index in the scene, so scene 2 gives 8; an unsupported scene
        /// gives -1.
        /// </summary>
        public int GetNelementIndexForTheFirstPositionInNelementScene(int sceneNumber)
        {
            int lastedSupportedNelementPosition = GetTheLastSupportedNelementPositionOverall();

            for (int i = 1; i <= lastedSupportedNelementPosition; i++)
            {
                if (NelementPositionXIsInWhichSceneNumber(i) == sceneNumber)
                    return i;
            }
            return -1;
        }
        public int GetNelementIndexForTheLastPositionInNelementScene(int sceneNumber)
        {
            int lastedSupportedNelementPosition = GetTheLastSupportedNelementPositionOverall();
           
            if (sceneNumber <= GetTheLastSupportedSceneNumber())
            {
                for (int i = 1; i <= lastedSupportedNelementPosition; i++)
                {
                    // Finds the first index of the next scene and steps back one, so scene 2 finds
                    // 18 and returns 17.
                    if (NelementPositionXIsInWhichSceneNumber(i) == (sceneNumber + 1))
                        return i -1; //-1 because NelementPosition Indexes are starting from "1"
                }
            }

            // Reached for the last scene, where no index lies in a following scene, and for scene
            // numbers above it; both give the overall total 31.
            return lastedSupportedNelementPosition;
        }

    }
}
