/*
 * A batch of messages together with a lastTime string.
 */
using System.Collections.Generic;

public class IMResponeMessages
{
    public List<IMMessage> messages;
    public string lastTime;
}
