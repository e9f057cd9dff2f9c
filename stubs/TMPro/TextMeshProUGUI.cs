// Stand-in for TextMesh Pro's TextMeshProUGUI (TMPro).
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
