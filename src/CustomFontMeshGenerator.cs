/*
 * Builds a single-row text mesh from a dynamic OS font. Awake creates the font, asks it to put
 * every character of str into its atlas, and lays out one textured quad per character through
 * RebuildMesh. The atlas can be repacked at any time, which moves glyph UVs, so the static
 * Font.textureRebuilt event triggers a fresh RebuildMesh for this font. Update requests the
 * characters again each frame so they stay in the atlas. OnDestroy removes the event handler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CustomFontMeshGenerator : MonoBehaviour
{
    /// <summary>
    /// Dynamic font created in Awake; its material carries the glyph atlas and is used as the
    /// renderer's material.
    /// </summary>
    private Font font;
    /// <summary>
    /// Mesh owned by this component and rewritten in place by every RebuildMesh.
    /// </summary>
    private Mesh mesh;
    /// <summary>
    /// Text drawn as one row, with four vertices, four UVs and six indices per character. Doubled
    /// quotes in this verbatim string are single quote characters. With the default 16-bit index
    /// format the mesh holds at most 65535 vertices, so the text must stay within 16383 characters.
    /// </summary>
    string str = @"Key,Type,Desc,English,Chinese2 same forts can be merged into a new one,Text,,2 same forts can be merged into a new one,拖拽同等级装甲用来合成新的装甲ATK,Text,,ATK,攻击力All fort atk increased by 10,Text,,All fort atk increased by 10%,所有机甲攻击力提高10%All fort atk increased by 110,Text,,All fort atk increased by 110%,所有机甲攻击力提高110%All fort atk increased by 160,Text,,All fort atk increased by 160%,所有机甲攻击力提高160%All fort atk increased by 20,Text,,All fort atk increased by 20%,所有机甲攻击力提高20%All fort atk increased by 225,Text,,All fort atk increased by 225%,所有机甲攻击力提高225%All fort atk increased by 40,Text,,All fort atk increased by 40%,所有机甲攻击力提高40%All fort atk increased by 5,Text,,All fort atk increased by 5%,所有机甲攻击力提高5%All fort atk increased by 500,Text,,All fort atk increased by 500%,所有机甲攻击力提高500%All fort atk increased by 70,Text,,All fort atk increased by 70%,所有机甲攻击力提高70%All fort price reduction 15,Text,,All fort price reduction 15%,所有机甲降价15%All fort price reduction 25,Text,,All fort price reduction 25%,所有机甲降价25%All fort price reduction 35,Text,,All fort price reduction 35%,所有机甲降价35%All fort price reduction 5,Text,,All fort price reduction 5%,所有机甲降价5%All fort price reduction 50,Text,,All fort price reduction 50%,所有机甲降价50%All fort price reduction 55,Text,,All fort price reduction 55%,所有机甲降价55%All fort price reduction 60,Text,,All fort price reduction 60%,所有机甲降价60%All fort price reduction 60[Touch],Text,,All fort price reduction 60%,""挑战失败是否继续挑战""
All fort price reduction 65,Text,,All fort price reduction 65%,所有机甲降价65%
All fort price reduction 65[Touch],Text,,All fort price reduction 65%,是否消耗次数继续挑战
All fort price reduction 70,Text,,All fort price reduction 70%,所有机甲降价70%
Already owned,Text,,Already owned,已拥有
Auto Merge In 180s,Text,,<size=130>Auto Merge In 180s!</size>,<size=150>180s内机甲自动合并!</size>
CANCLE,Text,,Rank downgrade,降低段位
CHECK IN,Text,,CHECK IN,登录签到
COLLECT,Text,,COLLECT,取出
Challenge Complete,Text,,Challenge Complete,挑战成功
Challenge Fail  Try again,Text,,Challenge Fail. Try again?,""挑战失败
是否继续挑战""
Check In,Text,,Check In,签到
Click to Purchase,Text,,Click to Purchase,点击购买机甲
Continue to challenge,Text,,Continue to challenge?,是否消耗次数继续挑战
Current Atk,Text,,Current Atk,当前战力
DAY1,Text,,DAY1,第一天
DAY2,Text,,DAY2,第二天
DAY3,Text,,DAY3,第三天
DAY4,Text,,DAY4,第四天
DAY5,Text,,DAY5,第五天
DAY6,Text,,DAY6,第六天
DAY7,Text,,DAY7,第七天
DISCOUNT lv 1,Text,,DISCOUNT（lv.1）,打折卡（lv.1）
DISCOUNT lv 2,Text,,DISCOUNT（lv.2）,打折卡（lv.2）
DISCOUNT lv 3,Text,,DISCOUNT（lv.3）,打折卡（lv.3）
DISCOUNT lv 4,Text,,DISCOUNT（lv.4）,打折卡（lv.4）
DISCOUNT lv 5,Text,,DISCOUNT（lv.5）,打折卡（lv.5）
DISCOUNT lv 6,Text,,DISCOUNT（lv.6）,打折卡（lv.6）
DISCOUNT lv 7,Text,,DISCOUNT（lv.7）,打折卡（lv.7）
DISCOUNT lv 8,Text,,DISCOUNT（lv.8）,打折卡（lv.8）
DISCOUNT lv 8[Touch],Text,,DISCOUNT（lv.8）,挑战成功
DISCOUNT lv 9,Text,,DISCOUNT（lv.9）,打折卡（lv.9）
DURATION,Text,,DURATION,持续时间
Destroy the cannon,Text,,Destroy the fort?,确定删除装甲吗？
Double,Text,,Double,双倍
EARNINGS,Text,,EARNINGS,金币获得量
EariningsX5,Text,,EariningsX5,五倍收益
Earnings In Four Hours,Text,,Earnings In Four Hours,四小时收益
Earnings In One Day,Text,,Earnings In One Day,一天收益
Enough attack  continue to lower the level,Text,,Enough Atk.Continue to lower the level?,战力爆表，是否降低段位？
FORT,Text,,FORT,机甲
FREE,Text,,FREE!,免费！
Fortx4,Text,,Fortx4,机甲x4
Free times,Text,,Free times,免费次数
GET 2,Text,,GET×2,领取×2
GET 3,Text,,GET×3,领取×3
In 60 Seconds,Text,,EarningsX5 In 60s,60秒内奖励翻五倍
Insufficient attack power  whether to continue to upgrade,Text,,Insufficient ATK!Whether to continue to upgrade?,战力不足，是否继续升级？
LUCKY,Text,,LUCKY,幸运转盘
Move the new fort to the shooting area,Text,,Move the new fort to the shooting area,将装甲放置到射击架上
NEXT LEAGUE,Text,,NEXT LEAGUE,段位提升
NO,Text,,NO,取消
No More Parking Space,Text,,No More Parking Space,没有多余的空位
OFFLINE EARNINGS,Text,,OFFLINE EARNINGS,离线奖励
OTHER,Text,,OTHER,特权
PIGGY BANK,Text,,PIGGY BANK,存钱罐
Passed,Text,,Passed,已通关
RATE,Text,,RATE,射速
Received today,Text,,Received today,      今日已领取      
Recommend Atk,Text,,Recommend Atk,推荐战力
SECRET EXPLORATION,Text,,SECRET EXPLORATION,密境探索
START,Text,,START,开始玩
STRENGTHEN lv 1,Text,,STRENGTHEN（lv.1）,强化卡（lv.1）
STRENGTHEN lv 2,Text,,STRENGTHEN（lv.2）,强化卡（lv.2）
STRENGTHEN lv 3,Text,,STRENGTHEN（lv.3）,强化卡（lv.3）
STRENGTHEN lv 4,Text,,STRENGTHEN（lv.4）,强化卡（lv.4）
STRENGTHEN lv 5,Text,,STRENGTHEN（lv.5）,强化卡（lv.5）
STRENGTHEN lv 6,Text,,STRENGTHEN（lv.6）,强化卡（lv.6）
STRENGTHEN lv 7,Text,,STRENGTHEN（lv.7）,强化卡（lv.7）
STRENGTHEN lv 8,Text,,STRENGTHEN（lv.8）,强化卡（lv.8）
STRENGTHEN lv 9,Text,,STRENGTHEN（lv.9）,强化卡（lv.9）
SURE,Text,,Rank upgrade,段位提升
See you tomorrow,Text,,See you tomorrow,      欢迎明天再来!     
Shop,Text,,Shop,商店
Speed,Text,,Speed,速度
Speed 2 In 150 Seconds,Text,,Speedx2 In 150 Seconds!,所有炮台速度翻倍！
Speed Up,Text,,Speed Up x2,射击速度x2
Starx20,Text,,Star x20,星星x20
Surprise gift,Text,,Surprise gift,星星的馈赠
TAP TO CLOSE,Text,,TAP TO CLOSE,退出
UFO BONUS,Text,,UFO BONUS!,不明飞行物的奖励！
UNLOCKED,Text,,UNLOCKED!,解锁新装甲！
YES,Text,,YES,确定
You Earned,Text,,You Earned,你获得了
auto merge,Text,,Auto Merge,""自动
合成""
font2,Font,,All fort atk increased by 160%,All fort atk increased by 160%
shop,Text,,shop,商店
speed 2,Text,,speedx2,速度x2
speedx2,Text,,Speedx2,速度x2
un,Text,,￥,￥
";

    void OnFontTextureRebuilt(Font changedFont)
    {
        // Font.textureRebuilt is static and fires for every font, so rebuilds of other fonts are
        // skipped here.
        if (changedFont != font)
            return;

        // The rebuild is done inside the callback, with the glyph rects of the atlas just repacked,
        // so no frame shows the old UVs; it also runs while this object is inactive.
        RebuildMesh();
    }

    IEnumerator DRebuild()
    {
        // Waits in unscaled time, so it still finishes while Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(0.02f);

        RebuildMesh();
    }

    void RebuildMesh()
    {
        // The arrays are sized from str.Length: for example, 10 characters give 40 vertices, 40
        // UVs and 60 indices.
        Vector3[] vertices = new Vector3[str.Length * 4];
        int[] indices = new int[str.Length * 6];
        Vector2[] uv = new Vector2[str.Length * 4];
        Vector3 pos = Vector3.zero;
        // A pen position starts at the origin and moves right by each glyph's advance. It never
        // moves in y, so line breaks in str do not start a new row.
        for (int i = 0; i < str.Length; i++)
        {
            CharacterInfo charInfo;
            font.GetCharacterInfo(str[i], out charInfo);

            // Corners go top-left, top-right, bottom-right, bottom-left, offset from the pen by
            // the glyph's bounds relative to the baseline.
            vertices[i * 4] = pos + new Vector3(charInfo.minX, charInfo.maxY, 0);
            vertices[i * 4 + 1] = pos + new Vector3(charInfo.maxX, charInfo.maxY, 0);
            vertices[i * 4 + 2] = pos + new Vector3(charInfo.maxX, charInfo.minY, 0);
            vertices[i * 4 + 3] = pos + new Vector3(charInfo.minX, charInfo.minY, 0);

            // UV corners follow the same order as the vertices, so each glyph's atlas rect lands
            // on its own quad.
            uv[i * 4] = charInfo.uvTopLeft;
            uv[i * 4 + 1] = charInfo.uvTopRight;
            uv[i * 4 + 2] = charInfo.uvBottomRight;
            uv[i * 4 + 3] = charInfo.uvBottomLeft;

            // Each quad gets two triangles, (0,1,2) and (0,2,3) of its corners, both clockwise as
            // seen from the front, which Unity renders as front faces. For i = 2 the indices are
            // 8, 9, 10, 8, 10, 11.
            indices[i * 6] = i * 4;
            indices[i * 6 + 1] = i * 4 + 1;
            indices[i * 6 + 2] = i * 4 + 2;
            indices[i * 6 + 3] = i * 4;
            indices[i * 6 + 4] = i * 4 + 2;
            indices[i * 6 + 5] = i * 4 + 3;

            pos += new Vector3(charInfo.advance, 0, 0);
        }
        // Vertices are set before triangles, so every index refers to an existing vertex when the
        // triangles are assigned.
        mesh.vertices = vertices;
        mesh.triangles = indices;
        mesh.uv = uv;
    }
    void Awake()
    {
        // Glyph metrics come back in pixels at this size and are used directly as mesh
        // coordinates.
        font = Font.CreateDynamicFontFromOSFont("font2",16);
        // The handler is added before the first request, so an atlas rebuild caused by that
        // request is also caught.
        Font.textureRebuilt += OnFontTextureRebuilt;

        // Puts every character of str into the atlas before the first layout, so GetCharacterInfo
        // can find them.
        font.RequestCharactersInTexture(str);

        mesh = new Mesh();
        // Needs a MeshFilter and a MeshRenderer on this object.
        GetComponent<MeshFilter>().mesh = mesh;
        GetComponent<MeshRenderer>().material = font.material;

        // Builds the first layout right away; later layouts come from OnFontTextureRebuilt.
        RebuildMesh();
    }
    void Update()
    {
        // Requesting every frame keeps these characters in the dynamic atlas when it is rebuilt.
        font.RequestCharactersInTexture(str);
    }
    void OnDestroy()
    {
        // Font.textureRebuilt is static, so without this the event would keep calling into the
        // destroyed component.
        Font.textureRebuilt -= OnFontTextureRebuilt;
    }
}
