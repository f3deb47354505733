/*
 * Contract for managers: init, per-frame update, disk save/load, flag and type reporting.
 */
using UnityEngine;

public interface IManager
{
	void Init();
	void MUpdate(float deltaTime);
	void SaveAllToDisk();
	void LoadAllFromDisk();
	
	MainController.Flag GetFlag();
	System.Type ClassType();
}
