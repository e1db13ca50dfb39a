/*
 * Holds the listeners for one message id and runs them with a payload. Entries that are null, have
 * no delegate, or target a destroyed Unity object are pruned. Most list access takes a lock on the
 * list.
 */
using System;
using System.Collections.Generic; 



public class MsgGroup
{
	private List<Msg> Msgs = new List<Msg>();
	public MsgGroup()
	{
	}

	public void Excute(object data)
	{
		Msg msg = null;
		List<Msg> dmsg = new List<Msg>();//destory list
		lock(this.Msgs)
		{
			foreach (Msg imsg in this.Msgs)
			{
				msg = imsg;
				if(msg != null && msg._myDelegate!= null && (msg._myDelegate.Target == null || msg._myDelegate.Target.Equals(null) == false))//是null或者空
				{
					msg.Excute(data);
				}else{
					dmsg.Add(imsg);
				}
			}
			
			// Dead entries are removed after the loop because changing a List during foreach
			// throws; the lock is re-entrant, so RemoveMsg can take it again.
			foreach (Msg m in dmsg)
			{
				this.RemoveMsg(m);
			}
			dmsg.Clear();
		}
		
	}
	
	public void AddMsg(Msg msg)
	{
		lock(this.Msgs)
		{
			this.Msgs.Add(msg);
		}
	}
	
	public void RemoveMsg(Msg msg)
	{
		lock(this.Msgs)
		{
			this.Msgs.Remove(msg);
		}

	}
	
	public void RemoveMsg(Msg.MsgDelegate callback)
	{
		lock(this.Msgs)
		{
			Msg msg = null;
			foreach (Msg item in this.Msgs)
			{
				if (item.ContainsDelegate(callback) == true)
				{
					msg = item;
				}
			}
			this.Msgs.Remove(msg);
		}
		
		
	}
	
	public bool ContainsMsg(Msg.MsgDelegate callback)
	{
		foreach (Msg item in this.Msgs)
		{
			if (item.ContainsDelegate(callback) == true)
			{
				return true;
			}
		}
		return false;
	}
	
	public int GroupLength()
	{
		return this.Msgs.Count;
	}
	
}
