/*
 * Follows a group of cubes through removal and reports once, through the completion callback, with
 * their positions and the ally and enemy deployments that their removal produced. Initialize must
 * be called after construction. It records the positions and turns cubes flagged
 * dontDestroyAndDeploy straight into deployments, clearing that flag. It also subscribes
 * OnCubeRemoved to the onRemoved of every other cube. Each removal callback adds a deployment by
 * colour and counts up, and once the count reaches the number of subscribed cubes the callback
 * fires.
 */
using System.Collections.Generic;

public class CubeRemoveObserver
{
	public delegate void DelegateOnCompleteMonitor(CubeRemoveObserver observer,
												   List<CubePosition> removePositions,
												   List<FieldEventData.DeployAlly> deployDetailsAlly,
												   List<FieldEventData.DeployEnemy> deployDetailsEnemy,
												   bool removeBySpecialCube);
	private DelegateOnCompleteMonitor onCompleteMonitor;

	private List<CubeNormal> monitorCubeList;
	private List<CubePosition> removePosition;
	private int countAll;
	private int countRemove;

	private List<FieldEventData.DeployAlly> deployDetailsAlly;
	private List<FieldEventData.DeployEnemy> deployDetailsEnemy;

	private bool removeBySpecialCube;

	public CubeRemoveObserver(List<CubeNormal> monitorCubeList,
							  bool removeBySpecialCube,
							  DelegateOnCompleteMonitor onCompleteMonitor)
	{
		this.monitorCubeList = monitorCubeList;
		this.onCompleteMonitor = onCompleteMonitor;
		this.removeBySpecialCube = removeBySpecialCube;

		deployDetailsAlly = new List<FieldEventData.DeployAlly>();
		deployDetailsEnemy = new List<FieldEventData.DeployEnemy>();
	}

	static int count;
	int id;
	public void Initialize()
	{
		countRemove = 0;
		countAll = 0;
		removePosition = new List<CubePosition>();
		foreach (CubeNormal cubeNormal in monitorCubeList) {
			if (cubeNormal == null) {
				continue;
			}

			removePosition.Add(new CubePosition(cubeNormal.GetPosition()));

			if (cubeNormal.dontDestroyAndDeploy) {
				if (cubeNormal.colorBackup.IsZombie()) {
					deployDetailsEnemy.Add(new FieldEventData.DeployEnemy(cubeNormal.colorBackup, new CubePosition(cubeNormal.GetPosition())));
				}
				else {
					deployDetailsAlly.Add(new FieldEventData.DeployAlly(cubeNormal.colorBackup, 0, new CubePosition(cubeNormal.GetPosition())));
				}
				cubeNormal.dontDestroyAndDeploy = false;
			}
			else {
				cubeNormal.onRemoved += OnCubeRemoved;
				countAll++;
			}
		}

		// If no cube needs waiting on, because all were null or deployed in place, completion
		// fires straight from Initialize, since no OnCubeRemoved call would ever trigger it.
		if (countAll <= 0) {
			if (onCompleteMonitor != null) {
				onCompleteMonitor(this, removePosition, deployDetailsAlly, deployDetailsEnemy, removeBySpecialCube);
			}
		}
	}

	public void OnCubeRemoved(CubeNormal normal, CubeColor color, int score, CubePosition position)
	{
		countRemove++;

		// An Invalid colour adds no deployment but still counts toward completion.
		if (color != CubeColor.Invalid) {
			if (color.IsZombie() == false) {
				if (color != CubeColor.Invalid) {
					deployDetailsAlly.Add(new FieldEventData.DeployAlly(color, score, position));
				}
			}
			else {
				deployDetailsEnemy.Add(new FieldEventData.DeployEnemy(color, position));
			}
		}

		// Example: with three subscribed cubes, the third OnCubeRemoved call brings countRemove to
		// 3 and triggers completion.
		if (countRemove >= countAll) {
			OnCompleteMonitor();
		}
	}

	public void OnCompleteMonitor()
	{
		if (onCompleteMonitor != null) {
			onCompleteMonitor(this, removePosition, deployDetailsAlly, deployDetailsEnemy, removeBySpecialCube);
		}
	}
}
