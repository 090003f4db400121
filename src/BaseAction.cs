/*
 * Builds each request's head as a protobuf MessagePack from the message id, action id, session id
 * and user id. It then clears the writer's body data.
 */
using Gun.MessagePack;

/// <summary>
/// 行为抽像模块
/// </summary>
public abstract class BaseAction : GameAction
{
    protected BaseAction(int actionId)
        : base(actionId)
    {
    }

    /// <summary>
    /// 书写消息头
    /// </summary>
    /// <param name="writer"></param>
    protected override void SetActionHead(NetWriter writer)
    {
        MessagePack pack = new MessagePack()
        {
            MsgId = this.Head.MsgId,
            ActionId = this.ActionId,
            SessionId = NetWriter.getSessionID(),
            UserId = (int)NetWriter.getUseID()
        };

        if (EncodeType != 0)
        {
            // Puts EncodeType into bits 30 and up; MsgId 5 with EncodeType 1 becomes 0x40000005.
            pack.MsgId = pack.MsgId | (EncodeType << 30);
        }

        byte[] bin = ZyGames.Framework.Common.Serialization.ProtoBufUtils.Serialize(pack, true);

        writer.SetHeadBuffer(bin);
        writer.SetBodyData(null);
    }
}
