/*
 * User record with currency, heart and login fields, whose saved flag starts true. The onlined
 * false constructor sets heart to 5 and coin and ruby to the 0 they already hold; onlined true
 * keeps every default.
 */
using UnityEngine;
using Teltetor;
using Teltetor.WWW;
using LitJson;

namespace DravaLin
{
    /**
     * User information
     */
    public class HUser
    {
		public string userId  = null;
		public string userGameId  = null;
		public int coin  = 0;
		public int ruby  = 0;
		public int heart  = 0;
		public int remainingTime  = 0;
		public bool inReview  = false;
		public string loginDt  = null;
        public bool saved = true;

		public HUser() {

		}

        public HUser(bool onlined)    {
            if (onlined == false)
            {
				this.coin = 0;
				this.ruby = 0;
				this.heart = 5;
            }
        }
    }
}
// ReSharper restore CheckNamespace
