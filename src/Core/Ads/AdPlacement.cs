/*
 * Holds one placement name, reward name and reward amount, set once by the constructor and only
 * read back by the getters and ToString.
 */
using UnityEngine;

namespace Core.Ads
{
	public class AdPlacement
	{
        private string rewardName;
        private int rewardAmount;
        private string placementName;

        public AdPlacement(string placementName, string rewardName, int rewardAmount)
        {
            this.placementName = placementName;
            this.rewardName = rewardName;
            this.rewardAmount = rewardAmount;
        }

        public string getRewardName()
        {
            return rewardName;
        }

        public int getRewardAmount()
        {
            return rewardAmount;
        }

        public string getPlacementName()
        {
            return placementName;
        }

        public override string ToString()
        {
            // Joins the three values with " : ", so placement "p", reward "coins" and amount 5
            // give "p : coins : 5".
            return placementName +" : " + rewardName + " : " + rewardAmount;
        }        
    }
}
