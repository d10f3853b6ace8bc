// Namespaces of outside libraries that the scripts import but take nothing from (Spine, BRIBEZA, Bmob, DOTween plug-ins).
namespace Spine
{
}

namespace Spine.Unity
{
}

namespace BRIBEZA.Tools
{
}

namespace BRIBEZA.ThreeD.GuideMain
{
}

namespace cn.bmob.api
{
}

namespace cn.bmob.tools
{
}

namespace BmobExample.GameData
{
}

namespace DG.Tweening.Plugins.Core
{
}

namespace DG.Tweening.Plugins.Core.PathCore
{
}

namespace DG.Tweening.Plugins.Options
{
}
