/*
 * Buffers collection and gutter detections and applies them later in one batch. init subscribes to
 * the static detector events, and each detection enqueues its item once. process_queues drains the
 * collection queue completely before the gutter queue, handing each item to ItemCollector. Because
 * the handlers hang on static events, each init needs a matching unsubscribe.
 */
using System;
using System.Collections.Generic;

public class ItemHandler
{
	#region Private Consts

	private const int DEBUG_DELAYED_OBJECT_COLLECT_PER_FRAME = 5;

	#endregion


	#region Private Members

	private Queue<ItemCollectable> m_collection_queue = new Queue<ItemCollectable>();
	private Queue<ItemCollectable> m_gutter_queue = new Queue<ItemCollectable>();

	private ItemHandler()
	{

	}

	public static ItemHandler Instance { get { return MSingletonNormal<ItemHandler>.Instance; } }

	#endregion


	#region Public Members

	public bool IsInCollectionQueue(ItemCollectable item)
	{
		// Linear search of the queue, so the cost grows with the number of pending items.
		return m_collection_queue.Contains(item);
	}

	public bool IsInGutterQueue(ItemCollectable item)
	{
		return m_gutter_queue.Contains(item);
	}

	public void unsubscribe()
	{
		DetectorCollection.on_collection_event -= on_collection_listener;
		DetectorGutter.on_gutter_event -= on_gutter_listener;
	}

	public void init()
	{
		DetectorCollection.on_collection_event += on_collection_listener;
		DetectorGutter.on_gutter_event += on_gutter_listener;
	}

	public void process_queues()
	{
		// Collect.
		while(m_collection_queue.Count > 0)
		{
			// Dequeue removes each item before it is processed, so the queue is empty once the
			// loop ends.
			ItemCollectable item_collectable = m_collection_queue.Dequeue();
			collect_internal(item_collectable);
		}

		// Gutter.
		while(m_gutter_queue.Count > 0)
		{
			ItemCollectable item_collectable = m_gutter_queue.Dequeue();
			gutter_internal(item_collectable);
		}
	}

	#endregion


	#region Collect

	public void on_collection_listener(ItemCollectable item)
	{
		// Contains keeps an item queued at most once per batch, even if the detector fires several
		// times before the queues are processed.
		if(!m_collection_queue.Contains(item))
		{
			m_collection_queue.Enqueue(item);
		}
	}

	private void collect_internal(ItemCollectable item)
	{
		// A null item, or a destroyed component (which Unity's == treats as null), is skipped.
		if(item == null)
		{
			return;
		}
		MSingletonNormal<ItemCollector>.Instance.collect_item(item);
	}

	#endregion


	#region Gutter

	public void on_gutter_listener(ItemCollectable item)
	{
		// Same single-entry rule as the collection queue.
		if(!m_gutter_queue.Contains(item))
		{
			m_gutter_queue.Enqueue(item);
		}
	}

	private void gutter_internal(ItemCollectable item)
	{
		if (item == null)
		{
			return;
		}
		MSingletonNormal<ItemCollector>.Instance.gutter_item(item);
	}

	#endregion
}
