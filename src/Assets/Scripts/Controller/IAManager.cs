using UnityEngine;
using System.Collections.Generic;

// On "IAManagerObj": the rivals and police cars add themselves to iaObjects; each frame the manager
// runs AIUpdate (their rays and targets) of half of them in turn, at least one, skipping inactive ones as
// VehicleManager does for the traffic, and drops those that are destroyed.
public class IAManager : MonoBehaviour {

    public List<IAIControl> iaObjects = new List<IAIControl>();
    public int updateIndex = 0;

    void Update () {
        int count = iaObjects.Count;
        if(count == 0){
            updateIndex = 0;
            return;
        }

        int updatesThisFrame = Mathf.Max(1, Mathf.CeilToInt(count * 0.5f));
        int k = 0;
        int visited = 0;
        while(iaObjects.Count > 0 && k < updatesThisFrame && visited < count){
            if(updateIndex >= iaObjects.Count)
                updateIndex = 0;

            IAIControl ai = iaObjects[updateIndex];
            Object aiObject = ai as Object;
            visited++;
            if(ai == null || aiObject == null || ai.isDestroyed()){
                iaObjects.RemoveAt(updateIndex);
                continue;
            }

            if(!((Component)aiObject).gameObject.activeSelf){
                updateIndex++;
                continue;
            }

            ai.AIUpdate();
            k++;
            updateIndex++;
        }
    }
}
