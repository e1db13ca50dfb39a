/*
 * Queues tips and sends them one at a time through Msg_Tips, with at most one every 2.2 seconds.
 */
using UnityEngine;
using System.Collections.Generic;

public class TipsManager : BaseAllSceneSingleton<TipsManager>
{
    private float    count;

    private Queue<TipInfo> tips = new Queue<TipInfo>();

    private float limite = 2.2f;

    public void Update()
    {
        if (count <= 0 && tips.Count > 0)
        {
            count = limite;

            var tipEvent = tips.Dequeue();
            BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener(Msg.Msg_Tips, tipEvent);
        }
        else
        {
            // The countdown also runs while the queue is empty, so a tip pushed after a quiet
            // spell goes out on the next Update.
            count -= Time.deltaTime;
        }
    }

    public void PushTip(TipInfo info)
    {
        tips.Enqueue(info);
    }
}
