/*
 * Plays the character's win or fail animation trigger and a matching sound when certain game
 * events arrive through EventManager.main. The handlers are subscribed in Start and removed in
 * OnDestroy under the same event ids.
 */
using UnityEngine;

public class RoleAnimation : MonoBehaviour
{
    private Animator    roleAnimator;
    // Start is called before the first frame update

    void Start() {
        // Expects an Animator on the same GameObject, since every handler uses it directly.
        roleAnimator = this.GetComponent<Animator>();

        EventManager.main.Subscribe(OnGameWinEvent.EventId,         new System.EventHandler<BaseEventArgs>(this.OnGameWin));
        EventManager.main.Subscribe(OnGameNoMoreLimitEvent.EventId, new System.EventHandler<BaseEventArgs>(this.OnGameNoMoreLimit));
        EventManager.main.Subscribe(OnPraiseWordShowEvent.EventId,  new System.EventHandler<BaseEventArgs>(this.OnPraiseWordShow));
    }

    // Update is called once per frame
    void Update() {

    }

    private void OnGameWin(object sender, BaseEventArgs arg) {
        roleAnimator.SetTrigger("win");
        LuaFramework.SoundManager soundManager = AppFacade.Instance.GetManager<LuaFramework.SoundManager>("SoundManager");
        soundManager.Play("Sounds/role_win", Vector3.zero, 1.0f, true);
    }

    private void OnGameNoMoreLimit(object sender, BaseEventArgs arg) {
        roleAnimator.SetTrigger("fail");
        LuaFramework.SoundManager soundManager = AppFacade.Instance.GetManager<LuaFramework.SoundManager>("SoundManager");
        soundManager.Play("Sounds/role_fail", Vector3.zero, 1.0f, true);
    }

    private void OnPraiseWordShow(object sender, BaseEventArgs arg) {
        // The as-cast gives null for any other argument type, and in that case the handler does
        // nothing. A count of 8 or more triggers the win reaction.
        OnPraiseWordShowEvent e = (arg as OnPraiseWordShowEvent);
        if (e == null) return;
        if (e.Count >= 8) {
            roleAnimator.SetTrigger("win");
            LuaFramework.SoundManager soundManager = AppFacade.Instance.GetManager<LuaFramework.SoundManager>("SoundManager");
            soundManager.Play("Sounds/role_win", Vector3.zero, 1.0f, true);
        }
            
    }

    private void OnDestroy() {
        // New delegate instances are passed here, and they match the subscribed ones because .NET
        // delegates with the same target and method compare equal.
        EventManager.main.UnSubscribe(OnGameWinEvent.EventId,       new System.EventHandler<BaseEventArgs>(this.OnGameWin));
        EventManager.main.UnSubscribe(OnGameNoMoreLimitEvent.EventId, new System.EventHandler<BaseEventArgs>(this.OnGameNoMoreLimit));
        EventManager.main.UnSubscribe(OnPraiseWordShowEvent.EventId,  new System.EventHandler<BaseEventArgs>(this.OnPraiseWordShow));
    }
}
