/*
 * Checks MessageDispatcher with two registered agents. SendMessage with no delay delivers at once;
 * a delayed message waits in a queue that each Update advances by the time it is given. Delivery
 * is seen in the lines the receiving state writes to scene.Log, so every expected string must
 * match that text exactly. A receiver or sender missing from the EntityManager is expected to
 * raise MessageDispatcherException.
 */
using System.Text.RegularExpressions;
using ai_library;
using Xunit;

namespace ai_library.Tests
{
    public class MessageTests
    {
        /// <summary>
        /// The line b's Idle state logs on a message; the two spaces after "OnMessage:" are part of
        /// the logged text.
        /// </summary>
        private static string Received(IEntity receiver, IEntity sender, MessageTypes type)
        {
            return "IdleState: OnMessage:  Agent: " + receiver.ID + " Received message from: " + sender.ID + " Message: " + type;
        }

        /// <summary>A state that answers an Action with a message delayed by 5.</summary>
        private sealed class AnsweringState : IState<Agent>
        {
            public void Enter(Agent t) {}
            public void Update(Agent t, float dt) {}
            public void Exit(Agent t) {}
            /// <summary>
            /// Returns true for every message; only an Action triggers a reply, which goes back to
            /// the sender with a delay of 5.
            /// </summary>
            public bool OnMessage(Agent t, Message m)
            {
                if (m.Msg == MessageTypes.Action)
                    MessageDispatcher.Instance.SendMessage(new Message(t.ID, m.SenderId, MessageTypes.Default, 5f));
                return true;
            }
        }

        [Fact]
        public void DelayedMessagesArriveInTimeOrderOnceTheirTimeHasPassed()
        {
            using var scene = new Scene();
            var a = scene.Agent(0, 0);
            var b = scene.Agent(1, 0);
            // Sent in reverse order of their delays. Updates add up: after 0.5 nothing is due,
            // after 1.1 only Action (delay 1) is due, and after 2.1 Action_2 is due as well.
            MessageDispatcher.Instance.SendMessage(new Message(a.ID, b.ID, MessageTypes.Action_2, 2f));
            MessageDispatcher.Instance.SendMessage(new Message(a.ID, b.ID, MessageTypes.Action, 1f));

            MessageDispatcher.Instance.Update(0.5f);
            Assert.DoesNotContain(Received(b, a, MessageTypes.Action), scene.Log);

            MessageDispatcher.Instance.Update(0.6f);
            Assert.Contains(Received(b, a, MessageTypes.Action), scene.Log);
            Assert.DoesNotContain(Received(b, a, MessageTypes.Action_2), scene.Log);

            MessageDispatcher.Instance.Update(1f);
            Assert.Contains(Received(b, a, MessageTypes.Action_2), scene.Log);
        }

        [Fact]
        public void MessageSentWhileDeliveringLeavesTheQueuedOnesAlone()
        {
            using var scene = new Scene();
            var a = scene.Agent(0, 0);
            var b = scene.Agent(1, 0);
            // With Idle replaced, the lines checked come from the global messaging state. Both
            // messages fall due in the one Update(2), and the reply b sends during delivery must
            // not make either one arrive twice.
            b.StateMachine.ChangeCurrentState(new AnsweringState());
            MessageDispatcher.Instance.SendMessage(new Message(a.ID, b.ID, MessageTypes.Action_2, 1.2f));
            MessageDispatcher.Instance.SendMessage(new Message(a.ID, b.ID, MessageTypes.Action, 1f));

            MessageDispatcher.Instance.Update(2f);
            var received = "GlobalMessagingState: OnMessage:  Agent: " + b.ID + " Received message from: " + a.ID + " Message: ";
            // The \b stops "Action" from also matching "Action_2", whose next character is a word
            // character.
            Assert.Single(Regex.Matches(scene.Log, received + "Action\\b"));
            Assert.Single(Regex.Matches(scene.Log, received + "Action_2"));
            MessageDispatcher.Instance.Update(5f); // b's answer, while a is registered
        }

        [Fact]
        public void MessageToARemovedReceiverIsRefusedOnceAndTheRestStillArrive()
        {
            using var scene = new Scene();
            var a = scene.Agent(0, 0);
            var b = scene.Agent(1, 0);
            MessageDispatcher.Instance.SendMessage(new Message(a.ID, b.ID, MessageTypes.Action, 1f));
            MessageDispatcher.Instance.SendMessage(new Message(b.ID, a.ID, MessageTypes.Action_2, 2f));
            // b leaves the registry while a message to it is still queued. Update(3) makes both
            // messages due and the one to b throws; Update(0) then still delivers the message to
            // a, and the one to b does not throw a second time.
            EntityManager.Instance.RemoveAgent(b);

            Assert.Throws<MessageDispatcherException>(() => MessageDispatcher.Instance.Update(3f));
            MessageDispatcher.Instance.Update(0f);
            Assert.Contains(Received(a, b, MessageTypes.Action_2), scene.Log);
        }

        [Fact]
        public void MessageWithNoDelayArrivesAtOnce()
        {
            using var scene = new Scene();
            var a = scene.Agent(0, 0);
            var b = scene.Agent(1, 0);
            // No Update is called, so the line must already be logged when SendMessage returns.
            MessageDispatcher.Instance.SendMessage(new Message(a.ID, b.ID, MessageTypes.Default));
            Assert.Contains(Received(b, a, MessageTypes.Default), scene.Log);
        }

        [Fact]
        public void UnregisteredReceiverOrSenderIsRefused()
        {
            using var scene = new Scene();
            var a = scene.Agent(0, 0);
            // Made by the factory but never registered, so its id is unknown to the dispatcher,
            // which names in the exception text the side that failed.
            var unregistered = EntityFactory.Get(EntityTypes.Agent, Scene.At(1, 0));
            var e = Assert.Throws<MessageDispatcherException>(() =>
                MessageDispatcher.Instance.SendMessage(new Message(a.ID, unregistered.ID, MessageTypes.Default, 1f)));
            Assert.StartsWith("Receiver", e.Message);
            e = Assert.Throws<MessageDispatcherException>(() =>
                MessageDispatcher.Instance.SendMessage(new Message(unregistered.ID, a.ID, MessageTypes.Default, 1f)));
            Assert.StartsWith("Sender", e.Message);
        }
    }
}
