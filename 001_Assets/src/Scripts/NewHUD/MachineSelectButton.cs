/*
 * A button that switches machines once the player reaches a set level. Awake registers
 * on_machine_click under "OnButtonClicked". A click plays the OnClick animation, then loads
 * m_machine_name through MachineProxy and shows Main once the current level reaches
 * m_unlock_level. The static init must provide the Progression before any click.
 */
using System;
using UnityEngine;

public class MachineSelectButton : MonoBehaviour, ICallbackRegistry
{
  [SerializeField]
  private bool m_coming_soon = false;
  [SerializeField]
  private string m_machine_name = string.Empty;
  [SerializeField]
  private int m_unlock_level = 1;

  private static readonly int ON_CLICKED_TRIGGER = Animator.StringToHash("OnClick");
  private static Progression s_progression = null;
  private CallbackRegistry m_callbacks = new CallbackRegistry();

  public static event Action<string> on_machine_select_event = null;

  bool ICallbackRegistry.call(string name, int index, GameObject game_object)
  {
    return m_callbacks.call(name, index, game_object);
  }

  void ICallbackRegistry.register_callback(string name, CallbackRegistryDelegate callback)
  {
    m_callbacks.register_callback(name, callback);
  }

  public string MachineName
  {
    get
    {
      return m_machine_name;
    }
  }

  public int UnlockLevel
  {
    get
    {
      return m_unlock_level;
    }
  }

  public static bool ForceUnlockedMachines { get; set; }

  public static void init(Progression progression)
  {
    s_progression = progression;
  }

  private void Awake()
  {
    ((ICallbackRegistry)(this)).register_callback("OnButtonClicked", on_machine_click);
  }

  private void on_machine_click(int param, GameObject obj)
  {
    Animator animator = gameObject.GetComponent<Animator>();
    if (animator != null)
    {
      animator.SetTrigger(ON_CLICKED_TRIGGER);
    }

    // Coming-soon buttons play the animation but never load a machine.
    if (m_coming_soon)
    {
    	return;
    }

    // For example, with an unlock level of 5 the button loads at level 5 or above and does nothing
    // at lower levels.
    if (s_progression.CurrentLevel >= m_unlock_level)
    {
      switch_machine();
    }
  }

  private void switch_machine()
  {
    // Loads with source "MSS", then shows Main, then raises on_machine_select_event with the
    // machine name.
    MachineProxy.Instance.load_machine(m_machine_name, "MSS");
    Menus.set_screen(ScreenType.Main);

      if (on_machine_select_event != null)
        on_machine_select_event(m_machine_name);
  }
}
