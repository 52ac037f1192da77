/*
 * Holds one area's state: its id, how it is opened, the helpers recorded toward opening it, and
 * whether it is open.
 */
using System.Collections.Generic;

namespace DravaLin{
	public class HArea{
		//エリアID
		public string areaId ;
		//開封タイプ
		public HAreaOpenType openType;
		//手伝い
		public List<string> helpList;
		//開封されたか？
		public bool opend;
		
		//==================================================================== init
		public HArea(){
			
			helpList = new List<string>();
		}
		
		//==================================================================== init
		public HArea( string areaId, HAreaOpenType openType ){
			
			// This constructor leaves helpList null; only the parameterless one creates it.
			this.areaId = areaId;
			this.openType = openType;
		}
	}
}
