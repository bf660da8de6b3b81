/*
 * Runs item burst effects as named coroutines and stops any still queued when the machine closes.
 * Names are tracked the same way as the coin shower, with one queue entry per running burst; init
 * must be called to subscribe the close listener.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// アイテムのバースト生成エフェクトを実行するためのシングルトン。
/// </summary>
public class ItemBurst : MSingletonNormal<ItemBurst>
{
	/// <summary>
	/// バーストエフェクトのコルーチンに割り当てる名前接尾辞のカウンタ
	/// </summary>
  private int m_coroutine_counter = 0;
	
	/// <summary>
	/// アプリケーション側で止めたとき（ex:マシンを閉じるなど）のためのキュー
	/// </summary>
  private Queue<string> m_coroutine_queue = new Queue<string>();

  public void init()
  {
    MachineManager.onMachineCloseEvent += this.on_machine_close_listener;
  }

	/// <summary>
	/// 指定したコイン生成を行う。
	/// </summary>
  public void apply(IItemBurstEffect effect)
  {
    // マシンがない場合は適用しない。
    if (!MachineManager.HasCurrentMachine) {
      return;
    }

		this.m_coroutine_counter++;
    // Each name is the effect's type name followed by the running count, so repeated bursts of the
    // same type still get distinct names.
    string coroutine_name = string.Format("{0}{1}", effect.GetType().Name, this.m_coroutine_counter);
    m_coroutine_queue.Enqueue(coroutine_name);
    CoroutineManager.Instance.start_coroutine(
        this,
        coroutine_name,
        this.internal_burst_spawn_coroutine(effect)
      );
  }

	private IEnumerator internal_burst_spawn_coroutine(IItemBurstEffect effect)
	{
	  // The effect's enumerator is stepped by hand and each value re-yielded, so it runs under
	  // this wrapper's name. The Dequeue after it happens only when the effect completes.
	  var coroutine = effect.burst_spawn_coroutine();

		// エフェクトのコルーチンを実行する。
		while (coroutine.MoveNext()) {
		  yield return coroutine.Current;
		}

		m_coroutine_queue.Dequeue();
	}

  //============================================================================
  // EVENT LISTENERS

  private void on_machine_close_listener()
  {
    while (m_coroutine_queue.Count > 0) {
      string coroutine_name = this.m_coroutine_queue.Dequeue();
      CoroutineManager.Instance.stop_coroutine(this, coroutine_name);
    }
  }
}
