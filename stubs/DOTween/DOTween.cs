// Stand-in for DG.Tweening.DOTween (DOTween, Demigiant): src names the namespace in a using only; no tween is called.
namespace DG.Tweening
{
    public static class DOTween
    {
    }
}
