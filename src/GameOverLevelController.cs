/*
 * Runs the game-over scene. Start punches the scale of both text objects and starts a coroutine
 * that switches the animator of every Player-tagged object into its dance states. The coroutine
 * then spawns minis forever: each one is placed on the navmesh near a random spawn point and told
 * to dance toward the dance prefab's transform.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameOverLevelController : MonoBehaviour {
    [SerializeField] NavTargetSettings _navTargetSettings;

    [SerializeField] GameObject dancePrefab;
    [SerializeField] GameObject miniPrefab;

    [SerializeField] Transform[] _spawnPoints;

    [SerializeField]
    private GameObject _congratsText;
    [SerializeField]
    private GameObject _gameoverText;

    void Start() {
        iTween.PunchScale(_congratsText, new Vector3(0.75f, 0.75f, 0), 2f);
        iTween.PunchScale(_gameoverText, new Vector3(0.75f, 0.75f, 0), 2f);

        StartCoroutine(SpawnMinis());
    }

    IEnumerator SpawnMinis() {
        // The player search happens at the end of the first frame rather than during Start.
        yield return new WaitForEndOfFrame();
        var players = GameObject.FindGameObjectsWithTag("Player");

        foreach (var p in players) {
            var a = p.GetComponentInChildren<Animator>();
            a.SetBool("Dance", true);
            a.SetBool("WalkSexy", true);
            a.SetBool("Haka", true);
            a.SetBool("Twerk", true);
            a.SetBool("PunchWindup", true);
            a.SetBool("DropDaBombs", true);
            a.SetTrigger("TumbleJog");
        }


        while (true) {
            GameObject mini = Instantiate(miniPrefab);
            NavMeshHit hit;
            NavMesh.SamplePosition(_spawnPoints[UnityEngine.Random.Range(0, _spawnPoints.Length)].position + UnityEngine.Random.onUnitSphere * 7.5f, out hit, 10f, NavMesh.AllAreas);
            mini.transform.position = hit.position;
            NavTarget t = new NavTarget(_navTargetSettings);
            t.transform = dancePrefab.transform;
            // Random.Range with ints excludes 3, so only index 1 or 2 of the DanceType values is
            // picked, never index 0.
            var d = (DanceType)System.Enum.GetValues(typeof(DanceType)).GetValue(UnityEngine.Random.Range(1, 3));
            mini.GetComponent<MiniManiaDance>().StartDance(d, t, null, true, false, 30f);
            // A new mini appears every 0.1 to 1 s until the coroutine or this object stops.
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 1f));
        }

    }
}
