/*
 * Stores the matrix cell of a princess-exit marker and shifts its local position 15 units down
 * when initialized.
 */
using UnityEngine;

public class GimmickPrincessExit : PoolBehaviour
{
	public CubePosition matrixPosition { get; private set; }

	public void Initialize( int x, int y )
	{
		matrixPosition = new CubePosition( x, y );

		// 4x4サイズで生成するのでセンタリングで配置
		transform.localPosition = new Vector3( transform.localPosition.x, transform.localPosition.y - 15, transform.localPosition.z );
	}
}
