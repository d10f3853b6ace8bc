/*
 * Extends the Bmob user record with an account-table object id and a device id, reading and
 * writing both under fixed keys after the base fields.
 */
using UnityEngine;
using cn.bmob.io;

public class MWUser : BmobUser{

	private string accountTableObjectId {
		get;
		set;
	}

	private string deviceId{
		get;
		set;
	}

	public override void readFields (BmobInput input)
	{
		base.readFields (input);
		this.accountTableObjectId = input.getString("AccountTableObjectId");
		this.deviceId = input.getString ("DeviceId");
	}

	public override void write (BmobOutput output, bool all)
	{
		base.write (output, all);
		output.Put("AccountTableObjectId",this.accountTableObjectId);
		output.Put ("DeviceId", this.deviceId);
	}
}
