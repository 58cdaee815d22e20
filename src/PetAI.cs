/*
 * Moves a pet on a NavMesh agent through a loop of random behaviors. StartStateMachine stops the
 * running coroutines and starts one behavior. Each behavior waits, then calls StartStateMachine
 * again, which keeps the loop going. Update steers the agent toward goToTransform, or toward the
 * food once foundFood is set. Other components set foundFood and food and call EatFood or
 * ForceToSmell. Hitting a wall makes the pet jump: the agent is switched off so the rigidbody can
 * move it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class PetAI : MonoBehaviour
{
    [SerializeField] private NavMeshAgent agent;
    [SerializeField] private Transform goToTransform;

    [SerializeField] private float secondsToWaitFornewPoint;
    [SerializeField] private float secondsAfterPoop;
    [SerializeField] private float smellTime;
    [SerializeField] private float waitingTime;
    [SerializeField] private float jumpForce;

    public float eatingTime = 1f;
    private int state;
    [SerializeField] private float setSpeed;
    [SerializeField] private SphereCollider smellradius;
    [SerializeField] private float radius;
    [SerializeField] private GameObject poop;
    [SerializeField] private Transform content;
    public bool smellsFood;

    public bool foundFood;
    public bool foodInPlayerHand;
    public Transform food;

    private void Start()
    {
        StartStateMachine();
        agent.speed = setSpeed;
        smellradius.enabled = false;
    }

    private void Update()
    {
        if (agent.enabled)
        {
            // While foundFood is set and the food has been destroyed, the destination stays where
            // it last was.
            if (!foundFood)
            {
                agent.destination = goToTransform.position;
            }
            else if (foundFood)
            {
                if (food != null)
                {
                    agent.destination = food.position;
                }
            }
            else if(foodInPlayerHand)
            {
                agent.destination = food.position;
            }
        }
    }

    public void StartStateMachine()
    {
        if (!agent.enabled)
        {
            agent.enabled = true;
        }

        // The int overload of Random.Range excludes the maximum, so state is 1 to 4. Cases 1 and 4
        // wander (half the time), 2 poops or waits and 3 smells.
        state = Random.Range(1, 5);

        // With food found, no new state starts and nothing is stopped, so eating runs on. Chasing
        // continues in Update until ReallyEatFood clears foundFood and restarts the loop.
        if (!foundFood)
        {
            // Clears the running behavior so that only one loop runs at a time. It also stops a
            // Jump or ReallyEatFood in progress.
            StopAllCoroutines();
            switch (state)
            {
                case 1:
                    StartCoroutine(GoToRandomPoint());
                    Debug.Log("Finding new Path");
                    break;

                case 2:

                    // The int overload of Random.Range returns 1 or 2 here, so the pet poops half
                    // the time and waits otherwise.
                    if (Random.Range(1, 3) == 1)
                    {
                        StartCoroutine(MakeAPoop());
                        Debug.Log("Making a new Poop");
                    }
                    else
                    {
                        StartCoroutine(Wait());
                    }
                    Debug.Log("Cat did not need to poop and waits.");
                    break;

                case 3:
                    StartCoroutine(SmellForFood());
                    Debug.Log("Smelling for Food");
                    break;

                case 4:
                    StartCoroutine(GoToRandomPoint());
                    Debug.Log("Finding new Path");
                    break;

                case 5:
                    StartCoroutine(GoToRandomPoint());
                    Debug.Log("Finding new Path");
                    break;

                default:
                    StartCoroutine(GoToRandomPoint());
                    Debug.Log("Finding new Path");
                    break;
            }
        }
    }

    private IEnumerator GoToRandomPoint()
    {
        yield return new WaitForEndOfFrame();
        // Picks a point inside a sphere around the world origin, raised 7 units. With a radius of
        // 10, x and z fall between -10 and 10 and y between -3 and 17.
        var point = Random.insideUnitSphere * radius + new Vector3(0,7,0);
        goToTransform.position = point;

        yield return new WaitForSeconds(secondsToWaitFornewPoint);
        StartStateMachine();
    }

    private IEnumerator MakeAPoop()
    {
        yield return new WaitForEndOfFrame();
        // Spawns the poop at the content transform with a random rotation.
        Instantiate(poop, content.position, Random.rotation);

        yield return new WaitForSeconds(secondsAfterPoop);
        StartStateMachine();
    }

    private IEnumerator SmellForFood()
    {
        yield return new WaitForEndOfFrame();
        smellradius.enabled = true;

        yield return new WaitForSeconds(smellTime);
        smellradius.enabled = false;
        // If food was found while the smell radius was on, the loop does not restart here. The pet
        // keeps chasing until EatFood runs.
        if (!foundFood)
        {
            StartStateMachine();
        }
    }

    private IEnumerator ReallyEatFood()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(eatingTime);
        foundFood = false;
        StartStateMachine();
    }

    private IEnumerator Wait()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(waitingTime);
        StartStateMachine();
    }

    /// <summary>
    /// Called by Food on contact. ReallyEatFood waits a frame plus eatingTime, matching the delay
    /// Food uses before destroying itself, then clears foundFood.
    /// </summary>
    public void EatFood()
    {
        StartCoroutine(ReallyEatFood());
    }

    public void ForceToSmell(Transform incomingFood, bool isHeld)
    {
        food = incomingFood;
        // The smell collider stays on only while the food is held.
        smellradius.enabled = isHeld;
        foodInPlayerHand = isHeld;
    }

    private void OnCollisionEnter(Collision collision)
    {

        if (collision.gameObject.tag == "wall")
        {
            StartCoroutine(Jump());
        }
    }

    private IEnumerator Jump()
    {
        yield return new WaitForEndOfFrame();
        // With the agent off, the rigidbody velocity takes effect. StartStateMachine turns the
        // agent back on after waitingTime.
        agent.enabled = false;
        GetComponent<Rigidbody>().velocity = Vector3.up * jumpForce;
        yield return new WaitForSeconds(waitingTime);
        StartStateMachine();
    }
}
