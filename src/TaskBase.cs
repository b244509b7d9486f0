/*
 * Base for task components. Awake caches the required sibling TaskItem.
 */
using UnityEngine;

[RequireComponent(typeof(TaskItem))]
public abstract class TaskBase : MonoBehaviour
{
    TaskItem taskItem;


    protected virtual void Awake()
    {
        taskItem = GetComponent<TaskItem>();
    }
}
