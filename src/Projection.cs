/*
 * Predicts and draws a thrown object's path. A second scene with its own 3D physics holds hidden
 * copies of the obstacles. SimulateTrajectory steps only that scene with a copy of the projectile
 * and writes each position into a LineRenderer. Start must run first, because it creates both the
 * scene and the line. Update keeps the moving copies on their originals and scrolls the line
 * texture, and isStop, set through Stop, turns both off.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Projection : MonoBehaviour
{
    public LineRenderer linePre;
    public int maxPhysicsFrameIterations = 100;
    [Header("障碍物撞击坐标同步到真实场景中来")]
    public Transform obstaclesParent;
    private LineRenderer line;
    private Scene simulationScene;
    private PhysicsScene physicsScene;
    private readonly Dictionary<Transform, Transform> spawnedObjects = new Dictionary<Transform, Transform>();

    private static readonly int MainTex = Shader.PropertyToID("_MainTex");
    private Material lineMat;
    private float xOffset;
    public bool isStop = true;

    public GameObject testTrackPre;
    void Start()
    {
        CreatePhysicsScene();
        line = Instantiate(linePre);
        lineMat = line.material;
        line.positionCount = 0;
    }

    /// <summary>
    /// enable becomes the new isStop, so Stop(false) resumes simulation; the line is cleared either
    /// way.
    /// </summary>
    public void Stop(bool enable)
    {
        if (line != null)
        {
            line.positionCount = 0;
        }

        isStop = enable;
    }
    
    void CreatePhysicsScene()
    {
        simulationScene =
            SceneManager.CreateScene("Simulation", new CreateSceneParameters(LocalPhysicsMode.Physics3D));
        physicsScene = simulationScene.GetPhysicsScene();

        if (obstaclesParent != null)
        {
            foreach (Transform obj in obstaclesParent)
            {
                var ghostObj = Instantiate(obj.gameObject, obj.position, obj.rotation);
                // Hidden so that the copy does not draw over its original.
                ghostObj.GetComponent<Renderer>().enabled = false;
                SceneManager.MoveGameObjectToScene(ghostObj, simulationScene);

                // Static copies never need to move, so only non-static ones are synced in Update.
                if (!ghostObj.isStatic)
                {
                    spawnedObjects.Add(obj, ghostObj.transform);
                }
            }
        }
    }

    
    void Update()
    {
        if (isStop)
        {
            return;
        }
        if(spawnedObjects.Count>0)    
        { 
            foreach (var item in spawnedObjects) { 
                item.Value.position = item.Key.position; 
                item.Value.rotation = item.Key.rotation; 
            } 
        }

        if (lineMat != null)
        {
            // Scrolls the texture by 2 units per second to animate the line.
            xOffset -= Time.deltaTime * 2f;
            lineMat.SetTextureOffset(MainTex,new Vector4(xOffset,0,0,0));
        }
    }

    public void SimulateTrajectory(GameObject ballPrefab, Vector3 pos, Vector3 velocity)
    {
        if (isStop)
        {
            return;
        }
        if (ballPrefab == null)
        {
            ballPrefab = testTrackPre;
        }
        var ghostObj = Instantiate(ballPrefab, pos, Quaternion.identity);
        SceneManager.MoveGameObjectToScene(ghostObj.gameObject, simulationScene);
        // An impulse changes velocity by force divided by mass, so the given velocity is reached
        // only with mass 1; mass 2 gives half of it.
        ghostObj.GetComponent<Rigidbody>().AddForce(velocity, ForceMode.Impulse);
        line.positionCount = maxPhysicsFrameIterations;
        for(int i=0;i< maxPhysicsFrameIterations; i++)
        {
            // Only the simulation scene advances, so the main scene is unaffected; 100 steps at
            // 0.02 s cover 2 s of flight.
            physicsScene.Simulate(Time.fixedDeltaTime);
            line.SetPosition(i, ghostObj.transform.position);
        }
        Destroy(ghostObj.gameObject);
    }
}
