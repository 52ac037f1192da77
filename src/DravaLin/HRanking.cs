/*
 * One ranking row of stage id, Facebook id and score. The stage constructor copies a stage's id
 * and score with the own profile id; a null stage leaves all three at their defaults.
 */
using UnityEngine;
namespace DravaLin
{
    public class HRanking
    {
        public string stageId;
        public string facebookId;
        public int score;

        public HRanking(){
        }
        public HRanking(HStage stage)
        {
            if (stage != null) {
                this.stageId = stage.stageId;
                this.facebookId = FacebookManager.MyProfile.id;
                this.score = stage.score;
            }
        }

    }
}
