/*
 * Background resource row type; all of its behavior comes from JsonSQLiteData<string>.
 */
using VALMEBEX.GameLogic.Data;
using SQLite;

namespace Assets.GameClient.Script.Data
{
    public class BackgroundResourceDataJson : JsonSQLiteData<string>
    {
    }
}
