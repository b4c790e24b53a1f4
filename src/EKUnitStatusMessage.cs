/*
 * Plays queued status messages one at a time: ShowMessage queues a type and activates the object,
 * and each frame the message at the head gets its skin set and its animation played, then is
 * dequeued after mDelayTime seconds. When the owner is missing or inactive or the queue is empty,
 * the state resets and the object deactivates itself.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;
using System.Collections.Generic;
public class EKUnitStatusMessage : MonoBehaviour
{
    public enum MessageType
    {
        none,
        buff_attack,
        buff_attackspeed,
        buff_defense,
        buff_movespeed,
        debuff_attack,
        debuff_attackspeed,
        debuff_defense,
        debuff_movespeed,
    }
    public UnitObject owner;
    private float mDelayTime = 0.667f;
    private float mDelayTimer;
    private MessageType currentMessage;
    public SkeletonAnimation messageObj;
    private Queue<MessageType> mMessageQueue = new Queue<MessageType>();
    public void init(UnitObject unit)
    {
        this.owner = unit;
    }

    public void ShowMessage(MessageType message)
    {
        mMessageQueue.Enqueue(message);
        gameObject.SetActive(true);
    }


    public void Update()
    {
        if (owner != null && owner.isActive && mMessageQueue.Count > 0)
        {
            if (currentMessage == MessageType.none)
            {
                // Peek keeps the message at the head while it plays, and it is dequeued only when
                // its timer runs out; the skin name is the enum member's name.
                currentMessage = mMessageQueue.Peek();
                mDelayTimer = mDelayTime;
                messageObj.skeleton.SetSkin(currentMessage.ToString());
                messageObj.state.SetAnimation(0, "animation", false);
            }
            else
            {
                mDelayTimer -= Time.deltaTime;
                if (mDelayTimer <= 0f)
                {
                    mMessageQueue.Dequeue();
                    currentMessage = MessageType.none;
                }
            }
        }
        else
        {
            currentMessage = MessageType.none;
            mMessageQueue.Clear();
            mDelayTimer = 0f;
            gameObject.SetActive(false);
        }
    }

}
