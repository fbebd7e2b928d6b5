/*
 * Moves a tentacle enemy up out of the ground next to the player. Execute fails at once and clears
 * Target when the player is outside the spawn area or inside. Otherwise it hands a Spawn callback,
 * keyed by a per-instance id, to TentacleController. Spawn picks a spot in the direction of the
 * player's movement input, falling back to a random free point on a ring around the player. It
 * then moves the agent there, plays the effects and ends the task with success or failure.
 */
using UnityEngine;

using NodeCanvas.Framework;
using ParadoxNotion.Design;
using System.Collections.Generic;

[Name("Tentacle Spawn")]
[Category("Prototype/Tentacle")]
public class MyTentacleSpawn : ActionTask
{
    /// <summary>
    /// Shared counter: each OnInit takes the current value and then increments it, so every
    /// initialized task gets a distinct id.
    /// </summary>
    public static int ID;

    public BBParameter<bool> showPrototypeActions;

    public int animMode;
    public int animState;
    public int animStateType;

    public MyEvent spawnEvent;

    private EnemyAnimationController animationController;
    private Enemy enemy;

    private int id;

    protected override string OnInit()
    {
        animationController = agent.GetComponent<EnemyAnimationController>();
        enemy = agent.GetComponentInChildren<Enemy>();

        id = ID++;

        return base.OnInit();
    }

    protected override void OnExecute()
    {
        if (!TentacleController.instance.isPlayerInSpawnArea || PlayerController.instance.IsPlayerInside())
        {
            agent.GetComponent<Blackboard>().SetValue("Target", null);
            EndAction(false);
        }
        else
        {
            TentacleController.instance.AddSpawnAction(id, Spawn);
        }
    }

    /// <summary>
    /// Returns the Enemy whether or not a spot was found; the outcome of the action is reported
    /// through EndAction instead.
    /// </summary>
    private Enemy Spawn()
    {
        enemy.IsInvulnerable(false);

        Transform player = PlayerController.instance.transform;

        List<Vector3> sideSpawnPositions = new List<Vector3>();

        // Twelve ring points 30 degrees apart. Angle 0 lands spawnDistanceInFront along +z from
        // the player and angle 90 along +x, since x uses sine and z uses cosine.
        int divisions = 12;
        float divisionAngle = 360.0f / divisions;
        float currentAngle = 0;

        for(int i = 0; i < divisions; ++i)
        {
            Vector3 spawnPosition;
            spawnPosition.x = player.position.x + TentacleController.instance.spawnDistanceInFront * Mathf.Sin(currentAngle * Mathf.Deg2Rad);
            spawnPosition.z = player.position.z + TentacleController.instance.spawnDistanceInFront * Mathf.Cos(currentAngle * Mathf.Deg2Rad);
            spawnPosition.y = player.position.y;

            if (TentacleController.instance.CanSpawnInPosition(spawnPosition))
            {
                sideSpawnPositions.Add(spawnPosition);
            }

            currentAngle += divisionAngle;
        }

        Transform camTransform = CameraController.instance.transform;
        // Movement input turned into camera space. With no input the vector is zero, so spawnPos
        // equals the player position and the under-2 distance check below forces a ring point.
        Vector3 dirInput = camTransform.TransformDirection(new Vector3(InputManager.instance.horizontal, 0, InputManager.instance.vertical).normalized);

        Vector3 spawnPos = player.position + dirInput * TentacleController.instance.spawnDistanceInFront;
        bool canBeSpawned = true;

        bool tentacleInSpawnPosition = false;
        foreach(Transform tentacle in TentacleController.allTentacles)
        {
            if(Vector3.Distance(spawnPos, tentacle.position) < 2.0f)
            {
                tentacleInSpawnPosition = true;

                break;
            }
        }

        // The preferred spot is rejected when the controller disallows it, when another tentacle
        // is within 2 units, or when it is within 2 units of the player.
        if (!TentacleController.instance.CanSpawnInPosition(spawnPos) || tentacleInSpawnPosition || Vector3.Distance(spawnPos, player.position) < 2.0f)
        {
            if(sideSpawnPositions.Count > 0)
            {
                int index = Random.Range(0, sideSpawnPositions.Count);
                spawnPos = sideSpawnPositions[index];

                sideSpawnPositions.RemoveAt(index);
            }
            else
            {
                canBeSpawned = false;
            }
        }

        if (canBeSpawned)
        {
            if (spawnEvent != null)
            {
                agent.GetComponent<MyEventController>().PlayEvent(spawnEvent);
            }

            GameObject.Instantiate(TentacleController.instance.groundBreakPrefab, spawnPos, Quaternion.identity);
            agent.transform.position = spawnPos;
            agent.transform.rotation = Quaternion.identity;

            if (!showPrototypeActions.value)
            {
                animationController.SetAnimatorMode(animMode, true);
                animationController.SetAnimatorState(animState, true);
                animationController.SetAnimatorStateType(animStateType, true);
            }
                
            EndAction(true);
        }
        else
        {
            agent.GetComponent<Blackboard>().SetValue("Target", null);
            EndAction(false);
        }

        return enemy;
    }
}
