/*
 * Base for actions whose requests and responses are protobuf packs. SendParameter serializes the
 * typed value when HasValue is true. Otherwise it writes the keyed parameters as strings. It
 * records the mode in isCustom, which DecodePackage later reads, so the send must come before the
 * decode.
 */
using System;

/// <summary>
/// 请求行为模块
/// </summary>
public abstract class ActionTemplate<RequestType, ResponseType> : BaseAction
{
    private ResponseType _responseData;

    /// <summary>
    /// Starts true, so a decode before any send takes the protobuf path.
    /// </summary>
    private bool isCustom;

    public abstract void SetTVCode(ActionParam actionParam);

    public ActionTemplate(ActionType type)
        : base((int)type)
    {
        isCustom = true;
    }

    /// <summary>
    /// 编码请求数据
    /// </summary>
    /// <param name="writer">输入io流</param>
    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        if (actionParam.HasValue)
        {
            isCustom = true;
            SetTVCode(actionParam);

            RequestType value = (RequestType)actionParam.GetValue();
            byte[] body = ZyGames.Framework.Common.Serialization.ProtoBufUtils.Serialize(value, true);

            // With EncodeType 1 the body is compressed with LZPSS. BaseAction.SetActionHead flags
            // the same EncodeType in the head's MsgId.
            if (EncodeType == 1)
            {
                body = LZPSS.compress(body, 1);
            }
            writer.SetBodyData(body);
        }
        else
        {
            isCustom = false;

            actionParam.Foreach((key, value) =>
            {
                // A null parameter value throws at ToString.
                writer.writeString(key, value.ToString());
                return true;
            });
        }
    }

    /// <summary>
    /// 请求头结果
    /// </summary>
    protected override void DecodePackage(NetReader reader)
    {
        // On a nonzero status, _responseData keeps its earlier value, which is
        // default(ResponseType) until a decode succeeds.
        if (reader.StatusCode == 0)
        {
            if (isCustom)
            {
                _responseData = ZyGames.Framework.Common.Serialization.ProtoBufUtils.Deserialize<ResponseType>(reader.Buffer);
            }
            else
            {
                // Responses to keyed requests cannot be decoded.
                throw new Exception("DecodePackage, not supported!");
            }
        }
    }

    /// <summary>
    /// 返回成功的数据
    /// </summary>
    /// <returns>The action result.</returns>
    public override ActionResult GetResponseData()
    {
        return new ActionResult(_responseData);
    }

}
